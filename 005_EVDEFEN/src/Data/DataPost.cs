/*
 * Static wrappers that send writes through the TSchema and TComponentBase layers: saving data
 * collections, running numbered commands, and inserting, updating and deleting. Most methods
 * create an AppBusObjectClass, take a business object from NewObj(0) and call one operation on it.
 * Insert and the string-based Update use DBSchemaClass instead. An inTrans flag makes a method
 * call AppendTrans before the operation, and only Save with the flag false begins, ends and rolls
 * back a transaction itself. Every failure is rethrown as a new Exception with the text "执行命令" and
 * the original exception as inner exception.
 */
using System;
using System.Reflection;
using TBASE;

namespace EVDEFEN.Data
{
    public class DataPost
    {
        /// <summary>
        /// Type.Missing stands in for the omitted collectInfo argument.
        /// </summary>
        static public void Save(TComponentBase.IDataCollect collect)
        {
            DataPost.Save(collect,System.Type.Missing);
        }
        static public void Save(TComponentBase.IDataCollect collect, Object collectInfo)
        {
            DataPost.Save(collect, collectInfo, false);
        }
        /// <summary>
        /// collect is a by-value parameter, so anything SaveDataCollect assigns through ref
        /// replaces only this local copy and the caller never sees it. With inTrans true, nothing
        /// here ends the transaction.
        /// </summary>
        static public void Save(TComponentBase.IDataCollect collect, Object collectInfo,bool inTrans)
        {
            TComponentBase.BussinessBase doconBus = null;
            TComponentBase.BussinessObject objBus = null;
            try
            {
                objBus = new TSchema.AppBusObjectClass() as TComponentBase.BussinessObject;
                doconBus = objBus.NewObj(0);
                if (inTrans)
                {
                    doconBus.Base.AppendTrans();
                    doconBus.SaveDataCollect(ref collect, collectInfo);
                }
                else
                {
                    doconBus.Base.BeginTrans();
                    doconBus.SaveDataCollect(ref collect, collectInfo);
                    doconBus.Base.EndTrans();
                }
            }
            catch (System.Exception errInfo)
            {
                // RollBack runs only when this method called BeginTrans. In appended mode the
                // transaction is left for whoever owns it.
                if (!inTrans)
                    doconBus.Base.RollBack();

                // CErr.Message can join this text with the inner messages.
                throw new System.Exception("执行命令",errInfo);
            }
            finally
            {
                // This drops the references only; no dispose or release call is made.
                doconBus = null;
                objBus = null;
            }
        }

        static public void Excute(Object cmdID)
        {
            DataPost.Excute(cmdID,false);
        }

        /// <summary>
        /// No transaction is begun or ended here. cmdID must be a boxed int, because the (int)
        /// unboxing throws InvalidCastException for a boxed long or a string, and that error then
        /// arrives wrapped.
        /// </summary>
        static public void Excute(Object cmdID,bool inTrans)
        {
            TComponentBase.BussinessBase doconBus = null;
            TComponentBase.BussinessObject objBus = null;
            try
            {
                objBus = new TSchema.AppBusObjectClass() as TComponentBase.BussinessObject;
                doconBus = objBus.NewObj(0);
                if (inTrans)
                    doconBus.Base.AppendTrans();
                doconBus.Excute((int)cmdID);
            }
            catch (System.Exception errInfo)
            {
                throw new System.Exception("执行命令",errInfo);
            }
            finally
            {
                doconBus = null;
                objBus = null;
            }
        }

        static public void Insert(object dataID, string[] strColumns, string[] strValues)
        {
            DataPost.Insert(dataID,strColumns,strValues,false);
        }

        /// <summary>
        /// Columns are joined with commas, and values are escaped and quoted. Columns {"id","name"}
        /// with values {"1","O'Neil"} become "id,name" and "'1','O''Neil'".
        /// </summary>
        static public void  Insert(object dataID, string[] strColumns, string[] strValues, bool inTrans)
        {
            DataPost.Insert(dataID, string.Join(",", strColumns), "'" + string.Join("','", EscapeValues(strValues)) + "'",inTrans);
        }

        /// <summary>
        /// A null array is returned as is, and string.Join then throws ArgumentNullException for
        /// it. A null element stays null, and Join turns it into an empty quoted value ''.
        /// </summary>
        static private string[] EscapeValues(string[] values)
        {
            if (values == null)
                return values;
            string[] escaped = new string[values.Length];
            for (int i = 0; i < values.Length; i++)
            {
                escaped[i] = values[i] == null ? null : values[i].Replace("'", "''");
            }
            return escaped;
        }

        static public void Insert(object dataID, string strColumns, string strValues)
        {
            DataPost.Insert(dataID, strColumns, strValues,false);
        }

        /// <summary>
        /// This overload passes strValues to db.Insert exactly as given, with no quoting or
        /// escaping.
        /// </summary>
        static public void Insert(object dataID, string strColumns, string strValues, bool inTrans)
        {
            TSchema.DBSchema db = null;
            try
            {
                db = new TSchema.DBSchemaClass();
                if (inTrans)
                    db.Base.Base.AppendTrans();
                db.Insert(dataID, strColumns, strValues);
            }
            catch (System.Exception errInfo)
            {
                throw new System.Exception("执行命令",errInfo);
            }
            finally
            {
                db = null;
            }
        }

        static public void Update(Object cmdID)
        {
            DataPost.Update(cmdID,System.Type.Missing,System.Type.Missing);
        }

        static public void Update(Object cmdID, Object paramenters)
        {
            DataPost.Update(cmdID, paramenters,System.Type.Missing);
        }

        /// <summary>
        /// There are no transaction calls. parameters and conditions go by ref, but changes made to
        /// them stay local to this method.
        /// </summary>
        static public void Update(Object cmdID,Object paramenters,Object conditions)
        {
            TComponentBase.BussinessBase doconBus = null;
            TComponentBase.BussinessObject objBus = null;
            try
            {
                objBus = new TSchema.AppBusObjectClass() as TComponentBase.BussinessObject;
                doconBus = objBus.NewObj(0);
                doconBus.UpdateByCase(cmdID,ref paramenters,ref conditions);
            }
            catch (System.Exception errInfo)
            {
                throw new System.Exception("执行命令",errInfo);
            }
            finally
            {
                doconBus = null;
                objBus = null;
            }
        }

        static public void Update(object dataID, string strSet, string strCondition)
        {
            DataPost.Update(dataID, strSet, strCondition,false);
        }

        /// <summary>
        /// strSet and strCondition reach db.Update unchanged, with no escaping.
        /// </summary>
        static public void Update(object dataID, string strSet, string strCondition, bool inTrans)
        {
            TSchema.DBSchema db = null;
            try
            {
                db = new TSchema.DBSchemaClass();
                if (inTrans)
                    db.Base.Base.AppendTrans();
                db.Update(dataID, strSet, strCondition);
            }
            catch (System.Exception errInfo)
            {
                throw new System.Exception("执行命令",errInfo);
            }
            finally
            {
                db = null;
            }
        }

        public static void UpdateInTrans(Object cmdID)
        {
            DataPost.UpdateInTrans(cmdID, System.Type.Missing, System.Type.Missing);
        }

        public static void UpdateInTrans(Object cmdID, Object paramenters)
        {
            DataPost.UpdateInTrans(cmdID, paramenters,System.Type.Missing);
        }

        /// <summary>
        /// Same as the three-argument Update, except that it always calls AppendTrans first.
        /// </summary>
        public static void UpdateInTrans(Object cmdID,Object paramenters,Object conditions)
        {
            TComponentBase.BussinessBase doconBus = null;
            TComponentBase.BussinessObject objBus = null;
            try
            {
                objBus = new TSchema.AppBusObjectClass() as TComponentBase.BussinessObject;
                doconBus = objBus.NewObj(0);
                doconBus.Base.AppendTrans();
                doconBus.UpdateByCase(cmdID,ref paramenters,ref conditions);
            }
            catch (System.Exception errInfo)
            {
                throw new System.Exception("执行命令",errInfo);
            }
            finally
            {
                doconBus = null;
                objBus = null;
            }
        }

        /// <summary>
        /// Delete offers no transaction option and makes no transaction calls.
        /// </summary>
        static public void Delete(Object deleteCmd, Object idValue)
        {
            TComponentBase.BussinessBase doconBus = null;
            TComponentBase.BussinessObject objBus = null;
            try
            {
                objBus = new TSchema.AppBusObjectClass() as TComponentBase.BussinessObject;
                doconBus = objBus.NewObj(0);
                doconBus.Delete(deleteCmd,idValue);
            }
            catch (System.Exception errInfo)
            {
                throw new System.Exception("执行命令",errInfo);
            }
            finally
            {
                doconBus = null;
                objBus = null;
            }


        }
    }
}
