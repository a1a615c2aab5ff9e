/*
 * Copies objects through the Windows Forms clipboard by reading their public instance properties
 * with reflection into a serializable tree of ObjectFormater nodes, then building new instances
 * from that tree. ObjectClipboard is the static entry point. Copy wraps one object or an array in
 * formatters and stores them under a custom clipboard format. GetObject reads that format back and
 * calls Create, and Clone does the same round trip without the clipboard. Each node records a
 * type, an optional TypeConverter string and a property table holding plain values or nested
 * nodes. A visited table is passed through capture, and a formatter-to-instance table through
 * rebuilding, so shared or cyclic references are handled once.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;
using System.Diagnostics;
using System.Resources ;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace EVDEFEN.BaseControl
{
	public class ObjectClipboard
	{
		/// <summary>
		/// The private constructor stops instances from being made; every member is static.
		/// </summary>
		private ObjectClipboard()
		{
		}
		public static bool Useful
		{
			get
			{
				// A null clipboard data object is replaced by an empty DataObject, so the check
				// returns false instead of failing.
				IDataObject obj = Clipboard.GetDataObject() ?? new DataObject() ;
				return obj.GetDataPresent(ObjectFormater.Format.Name) ;
			}
		}
		
		/// <summary>
		/// Clone captures the object and rebuilds it straight away, giving a new instance filled
		/// from the captured properties without touching the clipboard.
		/// </summary>
		public static object Clone(object obj)
		{
			ObjectFormater od = new ObjectFormater(obj) ;
			return od.Create();
			
		}
		public static void Copy(object obj)
		{
			ObjectFormater od = new ObjectFormater(obj) ;
			IDataObject dataObj = new DataObject() ;
			dataObj.SetData(ObjectFormater.Format.Name, true, od);
			// Passing false to SetDataObject means the clipboard does not keep the data after the
			// application exits.
			Clipboard.SetDataObject(dataObj,false) ;
		}
		public static void Copy(object[] objects)
		{
			if(objects == null) return ;
			ObjectFormater[] objodN = new ObjectFormater[objects.Length] ;
			for(int i=0 ; i < objects.Length ; i++)
			{
				// Each element gets its own new visited table, so an object reachable from two
				// elements is captured twice and later rebuilt as two separate instances.
				objodN[i] = new ObjectFormater(objects[i]) ;
			}
			IDataObject dataObj = new DataObject() ;
			dataObj.SetData(ObjectFormater.Format.Name, true, objodN);
			Clipboard.SetDataObject(dataObj,false) ;
		}
		public static void Copy(object[] objects , bool distinct)
		{
			if(distinct)
			{
				if(objects == null) return ;
				// One visited table is shared by all elements, so an object reached from several
				// elements is captured once and all of them refer to the same formatter.
				Hashtable hs = new Hashtable();
				ObjectFormater[] objodN = new ObjectFormater[objects.Length] ;
				for(int i=0 ; i < objects.Length ; i++)
				{
					objodN[i] = new ObjectFormater(objects[i] , hs) ;
				}
				IDataObject dataObj = new DataObject() ;
				dataObj.SetData(ObjectFormater.Format.Name, true, objodN);
				Clipboard.SetDataObject(dataObj,false) ;
			}
			else
			{
				Copy(objects)  ;
			}
		
		}
		public static Object GetObject()
		{
			// When the clipboard lacks this format, the result is a plain new Object, so callers
			// must test the returned type.
			Object obj = new Object() ;
			IDataObject dataObj = Clipboard.GetDataObject() ?? new DataObject() ;
			if(dataObj.GetDataPresent(ObjectFormater.Format.Name))
			{
				Object myobj = dataObj.GetData(ObjectFormater.Format.Name) ;
				if(myobj is Array)
				{
					// One rebuild table is shared across all elements, so a formatter shared
					// between elements becomes a single rebuilt instance referenced by each of
					// them.
					Hashtable hs = new Hashtable();
					ObjectFormater[] objodf = (ObjectFormater[])myobj ;
					Object[] objs = new Object[objodf.Length] ;
					for(int i=0 ; i < objodf.Length ; i++)
					{
						ObjectFormater objodN = objodf[i] ;
						objs[i] = objodN.Create(hs)  ;
					}
					obj = objs ;
				}
				else
				{
					ObjectFormater objod = (ObjectFormater)myobj ;
					obj = objod.Create() ;
				}
			}
			return obj ;
			
		}
	}
		
	
	/// <summary>
	/// Serializable lets the clipboard hold formatter instances under the custom format.
	/// </summary>
	[Serializable]
	public class ObjectFormater
	{
		static DataFormats.Format format  ;
		static ObjectFormater()
		{
			// The format is registered once, under ObjectClipboard's full type name, so Copy,
			// Useful and GetObject all use the same format name.
			format = DataFormats.GetFormat(typeof(ObjectClipboard).FullName) ;
		}
		public static DataFormats.Format Format
		{
			get
			{
				return format ;
			}
		}
		/// <summary>
		/// Type that Create instantiates; it stays null when the captured object was null.
		/// </summary>
		private	Type objectType ;
		/// <summary>
		/// Text from the type's TypeConverter, when it can convert to string; Create tries this
		/// before falling back to a parameterless constructor.
		/// </summary>
		private string serializeContent ;
		/// <summary>
		/// Object nodes key this table by property name; collection nodes key it by integer item
		/// index. Values are boxed plain values or nested ObjectFormater nodes.
		/// </summary>
		private Hashtable propertyList = new Hashtable() ;
		private Hashtable PropertyList
		{
			get
			{
				return propertyList ;
			}
		}
		public ObjectFormater()
		{
		}
		public ObjectFormater(Object obj)
		{
			// Starts a new visited table, so nothing is shared with other top-level captures.
			this.SerializeObject(obj , new Hashtable()) ;
		}
		internal ObjectFormater(Object obj, Hashtable serializedObjects)
		{
			this.SerializeObject(obj ,serializedObjects) ;
		}
		/// <summary>
		/// Used for nested property values; the type is passed in, not read from the object, so a
		/// read-only property is captured by its declared type.
		/// </summary>
		private ObjectFormater(Object obj , Type objType , Hashtable serializedObjects)
		{
			if(obj != null)
			{
				this.objectType = objType ;
				//try convert to string

				TypeConverter converter = TypeDescriptor.GetConverter(this.objectType) ;
				if(converter != null && converter.CanConvertTo(typeof(string)))
				{
					this.serializeContent = converter.ConvertToString(obj) ;
				}
				this.SerializeObject("" , obj , this.objectType ,serializedObjects) ;
			}
		}

		private ObjectFormater(ICollection collection , Hashtable serializedObjects)
		{
			// Items are copied into an ArrayList so they can be reached by index.
			ArrayList items = new ArrayList(collection) ;
			// The node registers itself before recursing, so an item that refers back to this
			// collection resolves to this node. Add throws on a duplicate key, so callers check
			// Contains first.
			serializedObjects.Add(collection , this) ;
			for(int i=0 ; i < items.Count ; i++)
			{
				Object obItem = serializedObjects[items[i]] ;
				// An item that was already captured reuses its existing node, which keeps shared
				// references shared.
				this.propertyList.Add(i ,(obItem == null)? new ObjectFormater(items[i] , serializedObjects) :(ObjectFormater) obItem) ;
			}
		}
		private ObjectFormater(IList list , Hashtable serializedObjects)
		{
			serializedObjects.Add(list , this) ;
			
			for(int i=0 ; i < list.Count ; i++)
			{
				Object obItem = serializedObjects[list[i]] ;
				this.propertyList.Add(i ,(obItem == null)? new ObjectFormater(list[i] , serializedObjects) :(ObjectFormater) obItem) ;
			}
		}
		private void SerializeObject(Object obj, Hashtable serializedObjects)
		{
			if(obj != null)
			{
				// The runtime type is recorded, so the rebuilt object has the concrete type and
				// not the declared one.
				this.objectType = obj.GetType() ;
				//try convert to string
				TypeConverter converter = TypeDescriptor.GetConverter(this.objectType) ;
				if(converter != null && converter.CanConvertTo(typeof(string)))
				{
					this.serializeContent = converter.ConvertToString(obj) ;
				}
				// The empty prefix means each stored key is the bare property name.
				this.SerializeObject("" , obj , this.objectType ,serializedObjects) ;
			}
		}
		private void SerializeObject(string propertyPath , Object obj , Type objType , Hashtable serializedObjects)
		{
			// Returns early for null or already-visited objects. Registering obj before walking
			// its properties is what stops cycles.
			if(obj == null || serializedObjects.Contains(obj))
				return ;
			Type type= objType ;
			PropertyInfo[] props = type.GetProperties(BindingFlags.Instance | BindingFlags.Public) ;
			serializedObjects.Add(obj , this) ;
			foreach(PropertyInfo prop in props)
			{
				
				// Each property has its own try, so a getter that throws drops only that property
				// and writes its message to Trace.
				try
				{
					Type ptype = prop.PropertyType;
					if(ptype.IsPrimitive || ptype.IsEnum || ptype.Equals(typeof(string)))
					{
						// Primitive, enum and string properties are kept only when writable, not
						// equal to their DefaultValue and not design-only.
						if((!prop.CanWrite) ) continue ;

						object myobj = prop.GetValue(obj , null) ;
						if(IsDefaultValue(prop , myobj)) continue; //缺省值不用序列化
						if(IsOnlyDesignTimeVisible(prop)) continue ;  //设计时的属性无需序列化

						this.propertyList.Add(propertyPath+ prop.Name , myobj) ;
					}
						
					else if(ptype.IsValueType)
					{
						if((!prop.CanWrite) ) continue ;

						// Value types with sequential layout, which is the default for C# structs,
						// are skipped. Other value types are stored boxed.
						if(ptype.IsLayoutSequential) continue ;  
						Object myobj = prop.GetValue(obj , null) ;
						if(IsDefaultValue(prop , myobj)) continue; //缺省值不用序列化
						if(IsOnlyDesignTimeVisible(prop)) continue ;  //设计时的属性无需序列化
						this.propertyList.Add(propertyPath+ prop.Name , myobj) ;
					}
					else if(typeof(ICollection).IsAssignableFrom(ptype))
					{
						//ICollection不允许修改，只读，添加到讲到反序列化对象的时候自动添加新的Item
						ICollection mySub = (ICollection)prop.GetValue(obj , null) ;

						// Collections are captured whether or not the property is writable,
						// provided the property is browsable and the collection was not visited
						// before; rebuilding later fills the existing instance.
						if(!(IsBrowsable(prop))) continue ;
						if(serializedObjects.Contains(mySub)) continue ;

						this.propertyList.Add(propertyPath+ prop.Name , new ObjectFormater(mySub , serializedObjects));
					}
					else if(typeof(IList).IsAssignableFrom(ptype))
					{
						IList mySub = (IList)prop.GetValue(obj , null) ;

						if(!(IsBrowsable(prop))) continue ;
						if(serializedObjects.Contains(mySub)) continue ;

						this.propertyList.Add(propertyPath+ prop.Name , new ObjectFormater(mySub , serializedObjects));
					}
					else if(!ptype.IsCOMObject && !(prop.Name.Equals("Site")))
					{
						if(IsOnlyDesignTimeVisible(prop)) continue ;

						Object myobj = prop.GetValue(obj , null);
						if(myobj == null) continue ;

						if(prop.CanWrite)
						{
							// A writable property hidden from designer serialization is skipped.
							// Otherwise the runtime value is stored directly if it is plain. An
							// already-visited value reuses its node. A serializable value gets a
							// new node, and anything else is dropped.
							if(!(IsDesignerSerializationVisible(prop))) continue ;
							Object serialized = null ;
							Type type_myObj = myobj.GetType();
							if(type_myObj.IsPrimitive || type_myObj.IsEnum || type_myObj.Equals(typeof(string)))
							{
								this.propertyList.Add(propertyPath + prop.Name , myobj) ;
							}
							else if(type_myObj.IsValueType && !(type_myObj.IsLayoutSequential))
							{
								this.propertyList.Add(propertyPath + prop.Name , myobj) ;
							}
							else if((serialized = serializedObjects[myobj]) != null)
							{
								this.propertyList.Add(propertyPath + prop.Name , serialized) ;
							}
							else if(type_myObj.IsSerializable && !(type_myObj.IsLayoutSequential))
							{
								this.propertyList.Add(propertyPath + prop.Name , new ObjectFormater(myobj , type_myObj, serializedObjects)) ;
							}
						}
						else 
						{
							// A read-only browsable property is captured as a nested node, so its
							// properties can later be copied into the instance the property
							// already holds.
							if(IsBrowsable(prop))
							{
								this.propertyList.Add(propertyPath+ prop.Name , new ObjectFormater(myobj , ptype

									, serializedObjects));
							}
						}

					}
				}
				catch(Exception e)
				{
					Trace.WriteLine(e.Message) ;
				}
				
			}
		
		}
		private void InitializeObject(object destine , Hashtable initlializedObjects)
		{
			// Skips null targets and objects that are already a rebuilt value, which stops cycles
			// while rebuilding.
			if(destine == null || initlializedObjects.ContainsValue(destine))
				return ;
			object oldpropertyValue = null ;
			object formatvalue = null ;
		
			string propertypath="" ;

			// The node is mapped to its target before its properties are applied, so
			// back-references reuse this instance.
			initlializedObjects.Add(this, destine) ;

			string[] keys = new string[this.propertyList.Count] ;
			this.propertyList.Keys.CopyTo(keys , 0) ;
			for( int i=0 ; i < keys.Length ; i++ )
			{
				// A failure on one key is swallowed, so the other properties are still applied.
				try
				{
					propertypath = keys[i];
					formatvalue = this.propertyList[propertypath];
					
					if(!(formatvalue is ObjectFormater))
					{
						SetPropertyValue(destine , propertypath , formatvalue) ;
					}
					else if((oldpropertyValue = initlializedObjects[formatvalue]) != null)
					{
						SetPropertyValue(destine , propertypath , oldpropertyValue) ;
					}
					else
					{	
						SetPropertyValue(destine , propertypath , (ObjectFormater)formatvalue , initlializedObjects);
					}
				}
				catch(Exception)
				{}
			}
		}

		/// <summary>
		/// A dotted path such as "A.B" reads property A of component and recurses with "B" on its
		/// value. An unknown segment passes null, which ends the walk.
		/// </summary>
		private void SetPropertyValue(Object component , string propertyPath , object sourceValue )
		{
			if(component != null)
			{
				Type type = component.GetType() ;
				int nIndex = propertyPath.IndexOf(".") ;
				if(nIndex == -1)
				{
					//成员
					PropertyInfo pinfo = type.GetProperty(propertyPath) ;
					if(pinfo != null)
					{
						Object val = pinfo.GetValue(component, null) ;
						// The setter runs only when the current value is not the same reference as
						// the new one.
						if(val != sourceValue)
							pinfo.SetValue(component,sourceValue ,null) ;
					}
				}
				else
				{
					//子成员
					string myPath = propertyPath.Substring(0 , nIndex) ;
					PropertyInfo pinfo = type.GetProperty(myPath) ;
					SetPropertyValue(pinfo == null? null : pinfo.GetValue(component , null) , propertyPath.Substring(nIndex +1 ).Trim() , sourceValue) ;
				}
			}
		}
		/// <summary>
		/// Collection-typed properties are filled in place, writable properties receive a newly
		/// built object, and other properties have the node's values copied into their current
		/// instance.
		/// </summary>
		private void SetPropertyValue(object component , string propertyPath , ObjectFormater formater , Hashtable initlializedObjects)
		{
			if(component != null)
			{
				Type type = component.GetType() ;
				int nIndex = propertyPath.IndexOf(".") ;
				if(nIndex == -1)
				{
					//成员
					PropertyInfo pinfo = type.GetProperty(propertyPath) ;
					if(pinfo == null) return ;

					//针对IList和IDictory的情况，因为只能添加值，并且数组服务OK
					if(typeof( ICollection ).IsAssignableFrom(pinfo.PropertyType) ||  typeof(IList).IsAssignableFrom(pinfo.PropertyType))
					{
						Object oldCollection = pinfo.GetValue(component , null) ;
						if(oldCollection != null)
						{
							formater.Create(initlializedObjects ,oldCollection , pinfo.PropertyType ,  propertyPath) ;
						}
					}
					else if(pinfo.CanWrite)
					{
						Object obj = formater.Create(initlializedObjects) ;
						if(obj != pinfo.GetValue(component , null))
						{
							pinfo.SetValue(component ,obj,  null) ;
						}
					}
					else
					{
						Object old = pinfo.GetValue(component , null);
						if(old != null)
						{
							formater.InitializeObject( old , initlializedObjects) ;
						}
					}
				}
				else
				{
					//子成员
					string myPath = propertyPath.Substring(0 , nIndex) ;
					PropertyInfo pinfo = type.GetProperty(myPath) ;
					SetPropertyValue(pinfo == null? null : pinfo.GetValue(component , null) , propertyPath.Substring(nIndex +1 ).Trim() ,  formater) ;
				}
			}
		}
		//得到属性是否为不可见属性
		private bool IsBrowsable(PropertyInfo pinfo)
		{
			object[] attrs = pinfo.GetCustomAttributes(
				typeof(BrowsableAttribute) , true
				);
			// Returns true when no Browsable attribute is present.
			return attrs == null || attrs.Length <= 0 || ((BrowsableAttribute)attrs[0]).Browsable ;
		}
		//是指是否为只为设计时属性
		private bool IsOnlyDesignTimeVisible(PropertyInfo pinfo)
		{
			object[] attrs = pinfo.GetCustomAttributes(
				typeof(DesignOnlyAttribute) , true
				);
			// Returns false unless a DesignOnly attribute says the property is design-only.
			return attrs != null && attrs.Length > 0 && ((DesignOnlyAttribute)attrs[0]).IsDesignOnly ;
		}
		//判断是否为被序列化的
		private bool IsDesignerSerializationVisible(PropertyInfo pinfo)
		{
			object[] attrs = pinfo.GetCustomAttributes(
				typeof(DesignerSerializationVisibilityAttribute) , true
				);
			// Only DesignerSerializationVisibility.Hidden excludes a property; if the attribute is
			// absent, the property counts as visible.
			return attrs == null || attrs.Length <= 0 || ((DesignerSerializationVisibilityAttribute)attrs[0]).Visibility != DesignerSerializationVisibility.Hidden ;
		}
		//是否为默认值属性
		private bool IsDefaultValue(PropertyInfo pinfo , object value)
		{
			object[] attrs = pinfo.GetCustomAttributes(
				typeof(DefaultValueAttribute) , true
				);
			// Returns false when the property has no DefaultValue attribute.
			return attrs != null && attrs.Length > 0 && ((DefaultValueAttribute)attrs[0]).Value == value;
		}
		/// <summary>
		/// Fills an existing collection from an index-keyed node, and returns early if that
		/// collection was already filled.
		/// </summary>
		private void Create(Hashtable initlializedObjects , object collection ,  Type collectonType , string propertyPath)
		{
			if(collection != null)
			{
				if(initlializedObjects.ContainsValue(collection))
				{
					return ;
				}
				Object[] objs = new object[this.PropertyList.Count] ;
				for(int i = 0; i < objs.Length ; i ++)
				{
					ObjectFormater od = (ObjectFormater)(this.PropertyList[i]) ;
					Object mynewObj = initlializedObjects[od];
					//创建
					objs[i] = (mynewObj == null)? od.Create(initlializedObjects) :mynewObj ;
				}
				initlializedObjects.Add(this ,collection) ;

				// An empty captured collection leaves the target collection unchanged, without
				// clearing it.
				if(objs.Length == 0) return ;

				//准备添加

			 
				if(typeof(IList).IsAssignableFrom(collectonType))
				{
					IList list = (IList)collection ;
					// A list is cleared and then refilled, so the rebuilt items replace the list's
					// earlier contents.
					list.Clear();
					//异常应不捕获，为了得到一些没有考虑到的错误
					
					foreach(Object o in objs)
					{
						list.Add(o) ;
					}
				}
				else
				{
					Type ctype = objs[0].GetType() ;
					// For other collections, the code looks for a public Add that takes the first
					// item's runtime type and calls it for each item. If no such method exists,
					// nothing is added.
					MethodInfo method = collectonType.GetMethod("Add" , BindingFlags.Instance | BindingFlags.Public ,null, new Type[]{ctype} , null)  ;
					if(method != null)
					{
						for(int i=0 ; i < objs.Length ;i++)
						{	
							method.Invoke(collection , new object[]{objs[i]}) ;	
						}	
					}
				}
			}
		}
		internal object Create(Hashtable initlializedObjects)
		{
			try
			{
				
				object obj = null ;
				// A type captured with converter text is rebuilt from that text, then the stored
				// properties are applied on top.
				if(serializeContent.Trim() != "")
				{
					TypeConverter converter  = TypeDescriptor.GetConverter(this.objectType) ;
					if(converter.CanConvertFrom(typeof(string)))
					{
						obj =  converter.ConvertFromString(serializeContent) ; 
					}
				}

				if(obj == null)
				{
					obj = Activator.CreateInstance(this.objectType); 
				}
				

				this.InitializeObject(obj , initlializedObjects) ;
				return obj ;
			}
			catch(Exception)
			{
				// Any failure, including a missing parameterless constructor, returns a plain new
				// Object instead of throwing.
				return new Object();
			}
		}
		public  object Create()
		{
			// Starts a new rebuild table, so nothing is shared with earlier rebuilds.
			return this.Create(new Hashtable()) ;
		}
	}
	
}
