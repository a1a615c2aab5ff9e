/*
 * String constants that name database columns, grouped into customized table view definitions,
 * security rule records, and security rights with menu entries. Code that reads or writes these
 * tables can use the constants in place of literal column names. Some constants in different
 * groups share the same text, so the name alone does not make one column distinct from another.
 */
namespace EVDEFEN.Const
{
    public class SystemFields
    {
        #region "============================= 定制表数据表 ====================="
        /// <summary>
        /// Same text as RULEID_FIELD, and TABVIEWTYPE_FIELD matches RULETYPE_FIELD. Each constant
        /// is separate, so changing one value leaves its twin unchanged.
        /// </summary>
        public const string TABVIEWID_FIELD = "id";
        public const string TABVIEWDEF_FIELD = "define";
        public const string TCODE_FIELD = "tcode";
        public const string CCODE_FIELD = "ccode";
        public const string TABVIEWTYPE_FIELD = "type";
        #endregion

        #region "=============================  安全规则数据表 ========================="
        
        public const string FIELD_FIELD = "field";
        public const string SYMBOL_FIELD = "symbol";
        public const string RULEID_FIELD = "id";
        public const string FIELDVALUE_FIELD = "fieldvalue";
        public const string RULETYPE_FIELD = "type";
        public const string RULETEXT_FIELD = "text";

        /// <summary>
        /// The constants from here to the end of the region cover a memo, the tab view id a rule
        /// belongs to, who created and modified a record and when, plus short forms of both dates.
        /// </summary>
        public const string MEMO_FIELD = "memo";
        public const string CONDITIONSTABVIEWID_FIELD = "tabviewid";
        public const string CREATEMAN_FIELD = "createman";
        public const string MODIFYMAN_FIELD = "modifyman";
        public const string CREATEDATE_FIELD = "createdate";
        public const string MODIFYDATE_FIELD = "modifydate";
        public const string SHORTCREATEDATE_FIELD = "shortcreatedate";
        public const string SHORTMODIFYDATE_FIELD = "shortmodifydate";

        #endregion

        #region "=========================== security right table ==================="
        /// <summary>
        /// Constants for role-to-right assignments: the right range with its text and type, a join
        /// type, the table and field a right applies to, and the operation.
        /// </summary>
        public const string ROLEID_FIELD = "roleid";
        public const string RIGHTID_FIELD = "rightid";
        public const string RIGHTRANGE_FIELD = "rightrange";
        public const string RIGHTRANGETXT_FIELD = "rightrangetxt";
        public const string RIGHTRANGETYPE_FIELD = "rightrangetype";
        public const string RIGHTJOINTYPE_FIELD = "jointype";
        public const string RIGHTTABLE_FIELD = "righttable";
        public const string RIGHTFIELD_FIELD = "rightfield";
        public const string RIGHTOPERATION_FIELD = "operation";

        /// <summary>
        /// Menu columns. MENUNAME_FIELD is plain "name", unlike most constants here, which repeat
        /// part of their own name.
        /// </summary>
        public const string MENUKEY_FIELD = "menukey";
        public const string MENUNAME_FIELD = "name";
        public const string PARENTMENUKEY_FIELD = "parentmenukey";


        #endregion
    }
}
