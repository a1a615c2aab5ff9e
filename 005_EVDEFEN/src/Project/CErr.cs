/*
 * Error helpers. Every OutPut overload throws a new Exception, and BreakDown throws the
 * BreakCommand type. Message, FirstMessage and MessageNoQuatate read text back out of an
 * inner-exception chain.
 */
using System;

namespace EVDEFEN.Project
{
	public class CErr
	{
		public CErr()
		{
		}

        static public void OutPut(string strErrorMsg)
        {
            throw new System.Exception(strErrorMsg);
        }


        static public void OutPut(System.Exception ex, string strErrorMsg)
        {
            throw new System.Exception(strErrorMsg,ex);
        }

        static public void OutPut(System.Exception ex, string strErrorNum, string strErrorMsg)
        {
            throw new System.Exception(strErrorMsg, ex);
        }

        static public void OutPut(System.Exception e)
        {
            throw new System.Exception(e.Message, e);
        }

        static public void BreakDown()
        {
            throw new CErr.BreakCommand();
        }

        /// <summary>
        /// Recurses once per inner exception, from outer to inner. Outer "A" over inner "B" gives
        /// "A\nB".
        /// </summary>
        static public string Message(System.Exception ex)
        {
            if (ex.InnerException != null)
            {
                string msg = Message(ex.InnerException);
                msg = ex.Message + "\n" + msg;
                return msg;
            }
            else
                return ex.Message;
        }
        /// <summary>
        /// Returns only the innermost exception's message.
        /// </summary>
        static public string FirstMessage(System.Exception ex)
        {
            if (ex.InnerException != null)
            {
                return FirstMessage(ex.InnerException);
            }
            else
                return ex.Message;
        }

        /// <summary>
        /// Takes the full chained message and cuts out the first "{" through the first "}", both
        /// inclusive. "Error {42} x" becomes "Error  x". A "{" at index 0 leaves the text unchanged
        /// because iStart must be greater than 0.
        /// </summary>
        static public string MessageNoQuatate(System.Exception ex)
        {
            int iStart = 0, iEnd = 0;
            string strMessage = Message(ex);
            iStart = strMessage.IndexOf("{");
            if (iStart > 0)
            {
                iEnd = strMessage.IndexOf("}");
                if (iEnd > 0)
                    strMessage = strMessage.Substring(0, iStart) + strMessage.Substring(iEnd + 1);
            }
            return strMessage;
        }


        #region "=========================  break  ========================"

        /// <summary>
        /// Has no message, so catch blocks can tell BreakDown's exit apart from other exceptions
        /// only by its type.
        /// </summary>
        public class BreakCommand : System.Exception
        {
            public BreakCommand()
            {

            }
        }

        #endregion
    }
}
