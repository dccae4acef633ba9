namespace AutoValidateTest
{
    public partial class _Default
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::AutoValidate.FormValidate formValidate;

        protected global::System.Web.UI.WebControls.TextBox tbName;

        protected global::System.Web.UI.WebControls.TextBox tbPwd;

        protected global::System.Web.UI.WebControls.Button btnSubmit;

        protected global::AutoValidate.FormValidate secondValidate;

        protected global::System.Web.UI.WebControls.TextBox TextBox1;

        protected global::System.Web.UI.WebControls.Button btnSecond;
    }
}
