/*
 * Tests for FormValidate: each test adds TextBoxes to a fresh form, sets a rule and error
 * description through attributes or posted fields, then checks the boolean result and the reported
 * ErrorInfo. The constructor installs a fake HttpContext so the posted-field lookups have a
 * request to read, and Post writes into that request's form collection.
 */
using System.Collections.Specialized;
using System.IO;
using System.Reflection;
using System.Web;
using System.Web.UI.WebControls;
using Xunit;

namespace AutoValidate.Tests
{
    public class FormValidateTests
    {
        private readonly FormValidate form = new FormValidate();

        public FormValidateTests()
        {
            // xUnit builds a new instance per test, so each test gets a fresh context and form,
            // and posted values cannot carry over between tests.
            HttpContext.Current = new HttpContext(new HttpRequest("", "http://localhost/", ""), new HttpResponse(TextWriter.Null));
        }

        private TextBox Box(string id, string text, string rule = null, string desc = null)
        {
            TextBox box = new TextBox { ID = id, Text = text };
            // An attribute is only set when given, so a box can have no rule at all or rely on
            // posted fields instead.
            if (rule != null) box.Attributes["Validate"] = rule;
            if (desc != null) box.Attributes["InvalidateDesc"] = desc;
            form.Controls.Add(box);
            return box;
        }

        private static void Post(string name, string value)
        {
            NameValueCollection posted = HttpContext.Current.Request.Form;
            // Request.Form is read-only; this clears the flag on the base collection through
            // reflection so the test can add entries.
            typeof(NameObjectCollectionBase).GetProperty("IsReadOnly", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(posted, false);
            posted[name] = value;
        }

        [Fact]
        public void ValidateReportsFirstEmptyFieldWithRule()
        {
            // Empty but unruled, so it is skipped; tbName is reported as the first ruled empty box
            // even though tbPwd also fails.
            Box("noRule", "");
            Box("tbName", "", "required", "name needed");
            Box("tbPwd", "", "required", "password needed");

            Assert.False(form.Validate());
            Assert.Equal("tbName", form.ErrorInfo.ControlId);
            Assert.Equal("required", form.ErrorInfo.ValidateRule);
            Assert.Equal("name needed", form.ErrorInfo.ErrorDesc);
        }

        [Fact]
        public void ValidatePassesWhenAllFilled()
        {
            Box("tbName", "a", "required");
            Box("tbPwd", "b", "required");

            Assert.True(form.Validate());
        }

        [Fact]
        public void RuleAndDescriptionComeFromPostedFieldsWhenAttributesAreMissing()
        {
            Box("tbName", "");
            // The posted key is the control ID plus a suffix, e.g. "tbName" becomes
            // "tbName_Validate_".
            Post("tbName_Validate_", "posted rule");
            Post("tbName_InvalidateDesc_", "posted desc");

            Assert.False(form.Validate());
            Assert.Equal("posted rule", form.ErrorInfo.ValidateRule);
            Assert.Equal("posted desc", form.ErrorInfo.ErrorDesc);
        }

        [Fact]
        public void ValidateExceptSkipsGivenControls()
        {
            TextBox name = Box("tbName", "", "required");
            TextBox pwd = Box("tbPwd", "", "required");

            Assert.False(form.ValidateExcept(name));
            Assert.Equal("tbPwd", form.ErrorInfo.ControlId);
            // With both ruled boxes excluded, nothing is left to fail.
            Assert.True(form.ValidateExcept(name, pwd));
        }

        [Fact]
        public void ValidateIncludeChecksOnlyGivenControls()
        {
            Box("tbName", "", "required");
            TextBox pwd = Box("tbPwd", "", "required");
            TextBox filled = Box("tbMail", "a", "required");

            // tbName is empty, but only the given control is checked here.
            Assert.True(form.ValidateInclude(filled));
            Assert.False(form.ValidateInclude(pwd));
            Assert.Equal("tbPwd", form.ErrorInfo.ControlId);
        }
    }
}
