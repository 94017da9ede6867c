/*
 * Localizer is a designer component with no state of its own. Its static methods store locale XML
 * text in GlobalNotifier.LocaleXML and then call FireLocaleChanged on the GlobalNotifier instance;
 * one takes the XML directly, the other reads it from a file first.
 */
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using FenvaVo.Shared;

namespace FenvaVo.Localization
{
    [ToolboxBitmap(typeof(Localizer))]
    [Designer(typeof(LocalizerDesigner))]
    [ToolboxItem(true)]
    [Description("Provides support for localization.")]
    public class Localizer : System.ComponentModel.Component
    {
        public Localizer()
            : base()
        {
        }

        public static void ApplyLocale(string xmlContent)
        {
            GlobalNotifier.GetInstance();

            GlobalNotifier.LocaleXML = xmlContent;

            GlobalNotifier notifier = GlobalNotifier.GetInstance();

            // Fired only after LocaleXML is assigned, so listeners can read the new content.
            notifier.FireLocaleChanged();
        }

        public static void ApplyLocaleFile(string xmlFile)
        {
            // If opening or reading the file throws, LocaleXML is left as it was and no event
            // fires.
            FileStream fStream = new FileStream(xmlFile, FileMode.Open, FileAccess.Read);

            string s = new StreamReader(fStream).ReadToEnd();

            fStream.Close();

            GlobalNotifier.GetInstance();

            GlobalNotifier.LocaleXML = s;

            GlobalNotifier notifier = GlobalNotifier.GetInstance();

            notifier.FireLocaleChanged();
        }

    }
}
