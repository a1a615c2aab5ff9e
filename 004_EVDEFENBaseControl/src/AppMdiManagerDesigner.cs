/*
 * Trims what a WinForms designer shows in the Properties window. PreFilterProperties lets the base
 * designer fill the property table first, then drops entries so they never appear at design time.
 */
using System.Windows.Forms;
using System.Collections;
using System.Windows.Forms.Design;

namespace EVDEFEN.BaseControl
{
    public class AppMdiManagerDesigner : ControlDesigner
    {
        #region Construct
        
        public AppMdiManagerDesigner()
        {

        }
        
        #endregion

        #region Override Method

        /// <summary>
        /// 隐藏一些属性
        /// </summary>
        /// <param name="properties"></param>
        protected override void PreFilterProperties(IDictionary properties)
        {
            base.PreFilterProperties(properties);

            // Remove on an IDictionary does nothing when the key is absent, so names the base
            // designer did not add are ignored.
            properties.Remove("AllowDrop");
            properties.Remove("ImeMode");
            properties.Remove("TabIndex");
            properties.Remove("TabStop");
            properties.Remove("RightToLeft");
            properties.Remove("DataBindings");
            properties.Remove("DynamicProperties");
            properties.Remove("AccessibleName");
            properties.Remove("AccessibleDescription");
            properties.Remove("AccessibleRole");
        }
        
        #endregion
    }
}
