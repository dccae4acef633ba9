/*
 * Provides a Panel that checks required text boxes in both the browser and the server. On load it
 * registers a jQuery script once per page. The script copies each input's Validate and
 * InvalidateDesc attributes into hidden fields and defines ClientFormValidate for a client-side
 * empty check. Render emits those hidden fields for each direct child TextBox so the rules travel
 * back with the post. Validate, ValidateExcept and ValidateInclude then walk the direct children,
 * read each rule from the attribute or the posted field, and stop at the first empty box that has
 * a rule, recording it in the shared ErrorInfo.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.ComponentModel;

namespace AutoValidate
{
    [
    DefaultProperty("Text"),
    System.Web.UI.ToolboxData("<{0}:FormValidate runat=server></{0}:FormValidate>")
    ]
    public class FormValidate : Panel
    {   
        /// <summary>
        /// Starts as three empty strings and is only written on a failure; a passing run leaves the
        /// previous values in place, so read it only after a false result.
        /// </summary>
        public InValidateInfo ErrorInfo = new InValidateInfo(string.Empty,string.Empty,string.Empty);


        public override void RenderBeginTag(HtmlTextWriter writer)
        {            
            base.RenderBeginTag(writer);
        }
        public override void RenderEndTag(HtmlTextWriter writer)
        {            
            base.RenderEndTag(writer);
        }

        protected override void OnLoad(EventArgs e)
        {
            // The key pairs this type with "FormValidate", the same key used when registering
            // below, so several panels on one page add the script only once.
            bool isReg = this.Page.ClientScript.IsClientScriptBlockRegistered(this.GetType(), "FormValidate");

            if (!isReg)
            {
                // On document ready, each input with a Validate or InvalidateDesc attribute copies
                // it into the hidden input named after its client id plus the suffix.
                // ClientFormValidate scans the Validate inputs inside the element with id divId
                // and writes each one into errorInfo. It stops at the first empty value, so false
                // leaves errorInfo describing that input, while true leaves it describing the last
                // input scanned.
                string script = "<script type='text/javascript'> " +
                                 "$(document).ready(function () { " +
                                    "$('input[Validate]').each(function () { " +
                                       "var id = $(this).attr('id') + '_Validate_'; " +
                                       "$(\"input[name='\" + id + \"']\").val($(this).attr('Validate')); " +
                                   "}); " +
                                   "$('input[InvalidateDesc]').each(function () { " +
                                       "var id = $(this).attr('id') + '_InvalidateDesc_'; " +
                                       "$(\"input[name='\" + id + \"']\").val($(this).attr('InvalidateDesc')); " +
                                   "}); " +
                                 "}); " +
                                  "var ErrorInfo = new Object(); " +
                                  "function ClientFormValidate(divId, errorInfo) { " +
                                       "var hasError = false; " +
                                       "$('#' + divId + ' input[Validate]').each(function () { " +
                                       "var clientId = $(this).attr('id'); " +
                                       "var validateRule = $(this).attr('Validate'); " +
                                       "var InvalidateDesc = $(this).attr('InvalidateDesc');  " +
                                       "errorInfo.ControlId = clientId; " +
                                       "errorInfo.ValidateRule = validateRule; " +
                                       "errorInfo.ErrorDesc = InvalidateDesc; " +
                                       "if ($(this).val() == '') { " +
                                          "hasError = true; " +
                                          "return false; " +
                                       "} " +
                                    "}); " +
                                 "if (hasError) { " +
                                   "return false; " +
                                "} " +
                                "return true; " +
                                "}  " +
                                "</script> ";

                this.Page.ClientScript.RegisterClientScriptBlock(this.GetType(),"FormValidate",script);
               
            }

            base.OnLoad(e);
        }

        protected override void Render(HtmlTextWriter writer)
        {
            //放在页面中的隐藏控件集合
            string script = string.Empty;

            // Only direct children are scanned, so a TextBox inside another container gets no
            // hidden fields. Example: a box with ID "Name" yields "Name_Validate_" and
            // "Name_InvalidateDesc_", both empty until the client script fills them.
            foreach (Control cn in this.Controls)
            {
                if (cn is TextBox)
                {
                    script += string.Format("<input type='hidden' name='{0}' value='{1}' />", cn.ID + "_Validate_","");

                    script += string.Format("<input type='hidden' name='{0}' value='{1}' />", cn.ID + "_InvalidateDesc_", "");
                }
            }

            // Written before base.Render, so the hidden inputs come ahead of the panel's opening
            // tag, not inside it.
            writer.Write(script);
            base.Render(writer);
        }

        private static string GetRuleValue(TextBox box, string attributeName, string fieldSuffix)
        {
            // A value set in markup or code wins; the posted hidden field is read only when it is
            // null or empty, and may itself be null if that field was not posted. Depends on
            // HttpContext.Current, so it works only during a request.
            string value = box.Attributes[attributeName];

            if (string.IsNullOrEmpty(value))
            {
                value = System.Web.HttpContext.Current.Request.Form[box.ID + fieldSuffix];
            }

            return value;
        }

        //后台执行验证 (自定义验证方法，也可以使用封装好的验证类，当控件验证不通过时，信息显示在ErrorInfo，可查看详细验证信息)
        public bool Validate()
        {
            // Example: with boxes A (rule set, Text "x") and B (rule set, Text ""), A passes, B
            // sets ControlId to B's ID and the method returns false without looking further.
            foreach (Control cn in this.Controls)
            {                
                if (cn is TextBox)
                {
                    string validateRule = GetRuleValue(cn as TextBox, "Validate", "_Validate_");

                    if (!string.IsNullOrEmpty(validateRule))
                    {
                        if (string.IsNullOrEmpty((cn as TextBox).Text))
                        {
                            ErrorInfo.ControlId = cn.ID;
                            ErrorInfo.ValidateRule = validateRule;
                            string errordesc = GetRuleValue(cn as TextBox, "InvalidateDesc", "_InvalidateDesc_");

                            //自定义报错信息存在
                            if (!string.IsNullOrEmpty(errordesc))
                            {
                                ErrorInfo.ErrorDesc = errordesc;
                            }

                            return false;
                        }
                    }
                }
                
            }

            return true;
        }

        /// <summary>
        /// 验证除去的控件
        /// </summary>
        public bool ValidateExcept(params Control[] exceptControls)
        {
            foreach (Control cn in this.Controls)
            {
                // Matching uses Enumerable.Contains. Called with no arguments, every child is
                // checked as in Validate, but ErrorDesc is never updated here.
                if (!exceptControls.Contains(cn))
                {
                    if (cn is TextBox)
                    {
                        string validateRule = GetRuleValue(cn as TextBox, "Validate", "_Validate_");

                        if (!string.IsNullOrEmpty(validateRule))
                        {
                            if (string.IsNullOrEmpty((cn as TextBox).Text))
                            {
                                ErrorInfo.ControlId = cn.ID;
                                ErrorInfo.ValidateRule = validateRule;

                                return false;
                            }
                        }
                    }
                }
            }

            return true;
        }

        public bool ValidateInclude(params Control[] includeControls)
        {
            foreach (Control cn in this.Controls)
            {
                // Called with no arguments, nothing matches and the method returns true.
                if (includeControls.Contains(cn))
                {
                    if (cn is TextBox)
                    {
                        string validateRule = GetRuleValue(cn as TextBox, "Validate", "_Validate_");

                        if (!string.IsNullOrEmpty(validateRule))
                        {
                            if (string.IsNullOrEmpty((cn as TextBox).Text))
                            {
                                ErrorInfo.ControlId = cn.ID;
                                ErrorInfo.ValidateRule = validateRule;

                                return false;
                            }
                        }
                    }
                }
            }

            return true;
        }
    }

    /// <summary>
    /// Plain holder for the control id, rule and message of a failed check; the constructor only
    /// copies its three arguments.
    /// </summary>
    public class InValidateInfo
    {
        private String _controlId;
        private String _validateRule;
        private String _errordesc;

        public String ControlId { get { return this._controlId; } set { this._controlId=value;} }
        public String ValidateRule { get { return this._validateRule; } set { this._validateRule = value; } }
        public String ErrorDesc { get { return this._errordesc; } set { this._errordesc = value; } }

        public InValidateInfo(string controlId,string validateRule,string errorDesc)
        {
            this.ControlId = controlId;
            this.ValidateRule = validateRule;
            this.ErrorDesc = errorDesc;
        }
    }
}
