using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using AutoValidate;

namespace AutoValidateTest
{
    public partial class _Default : System.Web.UI.Page
    {
        
        protected void Page_Load(object sender, EventArgs e)
        {
            
        }

        /// <summary>
        /// Runs the first form's validator on click; when Validate returns false, ErrorInfo is read
        /// for the failing control id, the rule it broke and its error description, and these are
        /// written, HTML-encoded, into the response.
        /// </summary>
        protected void btnSubmitClick(object sender, EventArgs e)
        {
            if (!this.formValidate.Validate())
            {
                this.Response.Write(this.Server.HtmlEncode("控件:" + this.formValidate.ErrorInfo.ControlId + "验证失败，验证规则为：" + this.formValidate.ErrorInfo.ValidateRule+" 错误信息："+this.formValidate.ErrorInfo.ErrorDesc));
            }
        }

        protected void secondClick(object sender, EventArgs e)
        {
            if (!this.secondValidate.Validate())
            {
                // Unlike the first form, only the control id and rule are written here; ErrorDesc
                // is not included.
                this.Response.Write(this.Server.HtmlEncode("控件:" + this.secondValidate.ErrorInfo.ControlId + "验证失败，验证规则为：" + this.secondValidate.ErrorInfo.ValidateRule));
            }
        }
    }
}
