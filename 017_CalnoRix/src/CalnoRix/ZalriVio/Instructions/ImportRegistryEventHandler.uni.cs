/*
 * Turns a .reg file submitted as base64 text into properties of an import-registry action.
 * CreateSignatureBuilder declares a single RegBlob input named FILE_INPUT. WriteInputParam decodes
 * that input into REG_CONTENT_PROPERTY and gives it a fresh name in REG_FILENAME_PROPERTY.
 * CreateDefaultActionPropertyBag declares those same two properties next to filePathText and the
 * base defaults.
 */
using CalnoRix.General;
using System;
using System.Diagnostics;
using System.Linq;
using System.Text;

namespace CalnoRix.ZalriVio.Instructions
{
    public partial class ImportRegistryEventHandler : ActionEventHandler
    {
        public ImportRegistryEventHandler()
        {

        }

        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
        }

        public override ISignatureBuilder CreateSignatureBuilder()
        {
            SignatureBuilder sb = new SignatureBuilder();

            ActionParameter p1 = new ActionParameter();
            p1.Name = FILE_INPUT;
            p1.ParameterType = ActionUIParameterType.RegBlob;
            p1.Description = "The content of the .reg file to import";

            return sb.In(p1);
        }

        public override void WriteInputParam(UserInputEventArgs e)
        {
            object content;
            // Without the input nothing is written, so both properties keep whatever values the
            // bag already held.
            if (e.Parameters.TryGetValue(FILE_INPUT, out content))
            {
                // DecodeRegContent is evaluated before either TrySetValue call. An invalid upload
                // therefore throws out of this method, and neither the content nor the file name
                // is set.
                e.Config.PropertyBag.TrySetValue(REG_CONTENT_PROPERTY, DecodeRegContent(content));
                // A new GUID per submission gives names such as "<guid>.<REG_EXTENSION>", so
                // repeated imports do not collide on a file name.
                e.Config.PropertyBag.TrySetValue(REG_FILENAME_PROPERTY, string.Format("{0}.{1}", Guid.NewGuid(), REG_EXTENSION));
            }
        }

        private string DecodeRegContent(object encodedContent)
        {
            try
            {
                var decodedBytes = Convert.FromBase64String(encodedContent.ToString());
                // Encoding.Unicode reads the bytes as UTF-16 little-endian. For example,
                // "QQBCAA==" gives bytes 41 00 42 00, which decode to "AB".
                return Encoding.Unicode.GetString(decodedBytes);
            }
            catch
            {
                // Any failure, such as malformed base64 or null content whose ToString call
                // throws, is replaced by this ArgumentException, and the original exception is
                // dropped.
                throw new ArgumentException("Invalid reg file");
            }
        }

        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            ActionPropertyBag propertyBag = new ActionPropertyBag();
            try
            {
				ActionProperty regPath = new ActionProperty("filePathText", ActionPropertyType.String, false, "The full file path.");
                propertyBag.AddOrEdit(regPath);
                ActionProperty fileName = new ActionProperty(REG_FILENAME_PROPERTY, ActionPropertyType.String, false, "The file name.");
                propertyBag.AddOrEdit(fileName);
                ActionProperty fileContent = new ActionProperty(REG_CONTENT_PROPERTY, ActionPropertyType.String, false, "The file content(string).");
                propertyBag.AddOrEdit(fileContent);

                //copy all properties from base
                foreach (ActionProperty property in base.CreateDefaultActionPropertyBag().Values)
                {
                    //check if property already added by the action, in order to keep defaults
                    if (!propertyBag.ContainsKey(property.Name.ToLower()))
                    {
                        propertyBag.AddOrEdit(property);
                    }
                }
            }
            catch (Exception exc)
            {
                sxTrace.WriteEvent(TraceEventType.Error, String.Format("Unexpected error occurred during create propety bag for Import registry./r/nError: {0}", exc.Message));
            }
            return propertyBag;

        }

        public override bool HasUIComponent
        {
            get
            {
                return true;
            }
        }
    }
}
