/*
 * Provides LicenseProvider subclasses that LicenseManager consults to grant or refuse a component
 * license, branching on design-time versus runtime use. The base provider shows an evaluation
 * popup once per process, tracked by the static nShowNagScreen flag. It then runs the evaluation
 * check: read the install directory from the registry, decode a date from default.dat there, and
 * accept only if that date lies 0 to 30 days before today. Each derived provider replaces
 * GetLicense with its own rule: the same evaluation check without the popup, a fixed date window,
 * an application-domain name match, or unconditional acceptance.
 */
using System;
using System.ComponentModel;
using Microsoft.Win32;
using System.Security.Cryptography;
using System.IO;
using System.Windows.Forms;
using FenvaVoSharedLicManager;


namespace FenvaVo.Shared
{
    public partial class DORVANEXLicenseProvider : LicenseProvider
    {
        /// <summary>
        /// Message of the exception that both usage-mode paths of DORVANEXDemoLicenseProvider
        /// throw. It repeats the text shown by EndLicenseDialogDemo.
        /// </summary>
        protected static string msgRuntime = "The Beta 1.0 testing period is expired.\n" +
            " For information about Beta 2.0 please visit\n" +
            " http://www.vendor.example/beta/index.htm";
        /// <summary>
        /// Static, so it is shared by every instance and every derived provider in the process.
        /// Once set, the popup is not shown again.
        /// </summary>
        protected static bool nShowNagScreen = false;

        /// <summary>
        /// Shows the popup on the first call only, then delegates to GetEvalLicense. The flag is
        /// set after ShowDialog returns, so a throw inside the dialog leaves it unset.
        /// </summary>
        public override License GetLicense(LicenseContext context, Type type, object instance, bool allowExceptions)
        {
            if (!nShowNagScreen)
            {
                FenvaVoSharedLicManager.PopupEvalScreen dlg = new FenvaVoSharedLicManager.PopupEvalScreen();
                dlg.ShowDialog();
                nShowNagScreen = true;
            }
            return GetEvalLicense(context, type, instance, allowExceptions);
        }

        public string GetDesignLicenseKey()
        {
            string key32;
            string key;
            string path = @"HKEY_LOCAL_MACHINE" + @"\" + "Software" + @"\" + "FenvaVo" + @"\" + "DotNet" + @"\" + "DORVANEXControlBars";

            key = @"HKEY_LOCAL_MACHINE" + @"\" + "Software" + @"\" + "Wow6432Node" + @"\" + "FenvaVo" + @"\" + "DotNet" + @"\" + "DORVANEXControlBars";
            // Registry.GetValue returns null when the key is missing and the default text when
            // only the value is missing. So the Wow6432Node key is consulted only when the first
            // key is absent or its value is empty.
            key32 = (string)Registry.GetValue(path, "DLicenseKey", "Default if DLicenseKey does not exist.");
            if (key32 == null || key32.Length == 0)
                key32 = (string)Registry.GetValue(key, "DLicenseKey", "Default if DLicenseKey does not exist.");
            return key32;
        }

        public string GetRuntimeLicenseKey()
        {
            string key32;
            string key;
            string path = @"HKEY_LOCAL_MACHINE" + @"\" + "Software" + @"\" + "FenvaVo" + @"\" + "DotNet" + @"\" + "DORVANEXControlBars";

            key = @"HKEY_LOCAL_MACHINE" + @"\" + "Software" + @"\" + "Wow6432Node" + @"\" + "FenvaVo" + @"\" + "DotNet" + @"\" + "DORVANEXControlBars";
            key32 = (string)Registry.GetValue(path, "RLicenseKey", "Default if RLicenseKey does not exist.");
            if (key32 == null || key32.Length == 0)
                key32 = (string)Registry.GetValue(key, "RLicenseKey", "Default if RLicenseKey does not exist.");
            return key32;
        }
        /// <summary>
        /// Returns true when either registry location yields a non-empty InstallDir. The ref
        /// argument receives whatever the last lookup returned, even on false.
        /// </summary>
        public bool GetInstallPath(ref string installPath)
        {
            string key;
            string path = @"HKEY_LOCAL_MACHINE" + @"\" + "Software" + @"\" + "FenvaVo" + @"\" + "DORVANEXControlBar DotNet Evaluation" +
                @"\" + "Installation Directory";

            key = @"HKEY_LOCAL_MACHINE" + @"\" + "Software" + @"\" + "Wow6432Node" + @"\" + "FenvaVo" + @"\" + "DORVANEXControlBar DotNet Evaluation" +
                @"\" + "Installation Directory";
            installPath = (string)Registry.GetValue(path, "InstallDir", "Default if InstallDir does not exist.");
            if (installPath == null || installPath.Length == 0)
            {
                installPath = (string)Registry.GetValue(key, "InstallDir", "Default if InstallDir does not exist.");
                // Both locations failed. The caller treats false as a corrupt installation.
                if (installPath == null || installPath.Length == 0)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Reads only the first line of default.dat in strPath. It returns false on an unreadable
        /// file, an empty line, a line shorter than six characters, or an impossible calendar date;
        /// date is changed only on success.
        /// </summary>
        public bool ReadDate(ref DateTime date, string strPath)
        {
            string fullName = strPath + "\\" + "default.dat";
            string key;
            StreamReader sr;
            char[] arr, lastarr, yArr, mdArr;
            string yS, mdS, keyTrim;
            DateTime dt;
            int y, md, md2;
            try
            {
                sr = File.OpenText(fullName);
                key = sr.ReadLine();
                sr.Close();
            }
            catch(Exception ) 
            {
                MessageBox.Show("Intsall Is Corrupted.");
                return false;
            }
            if (key == null || key.Length == 0)
                return false;

            // The exact text "Internal" means no encoded date. Today is passed to WriteDate with
            // the same file path and returned, so the age check that follows sees zero days.
            if (String.Compare(key, "Internal") == 0)
            {
                date = DateTime.Today;
                WriteDate(date, fullName);
                return true;
            }
            if (key.Length < 6)
                return false;

            arr = key.ToCharArray();

            // Each of the first six characters becomes 0xff minus its code. The decoded characters
            // are then regrouped in pairs as two-digit numbers.
            for (int i = 0; i < 6; ++i)
                arr[i] = (char)(0xff - arr[i]);

            lastarr = new char[2];
            lastarr[0] = arr[0];
            lastarr[1] = arr[4];
            keyTrim = new string(lastarr);
            y = Convert.ToInt32(keyTrim);
            // Characters 0 and 4 give the year offset from 2000, characters 2 and 1 the month, and
            // characters 5 and 3 the day. For example, decoded characters 0,1,2,3,4,5 give year
            // 2004, month 21 and day 53.
            y += 2000; // in new key the year is put by two symbols from key !!!! 

            yArr = new char[2];
            yArr[0] = arr[2];
            yArr[1] = arr[1];
            yS = new string(yArr);
            md = Convert.ToInt32(yS);

            mdArr = new char[2];
            mdArr[0] = arr[5];
            mdArr[1] = arr[3];
            mdS = new string(mdArr);
            md2 = Convert.ToInt32(mdS);

            // The DateTime constructor rejects out-of-range months or days with ArgumentException.
            // The example month of 21 lands here and returns false.
            try
            {
                dt = new DateTime(y, md, md2, 0, 0, 0);
                date = dt;
            }
            catch (ArgumentException)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Each character of src XOR 0x0f must equal the character at the same position in
        /// validated, so 'A' (0x41) pairs with 'N' (0x4E). With checkLen, both strings must have
        /// the same non-zero length. Without it, only the shorter length is compared.
        /// </summary>
        protected virtual bool ValidateKey(string src, string validated, bool checkLen)
        {
            int minLen, i;
            if (checkLen)
            {
                if (validated.Length == 0 || validated.Length != src.Length)
                    return false;
                minLen = validated.Length;
            }
            else
                minLen = Math.Min(src.Length, validated.Length);

            for (i = 0; i < minLen; ++i)
            {
                char[] arr1, arr2;
                char c1, c2;

                arr1 = src.ToCharArray();
                arr2 = validated.ToCharArray();

                c1 = arr1[i];
                c2 = arr2[i];
                if (((char)(c1 ^ 0x0f)) != c2)
                    return false;
            }
            return true;
        }

        public License GetDemoPackLicense(LicenseContext context, Type type, object instance, bool allowExceptions)
        {
            return null;
        }


        /// <summary>
        /// Throws when context is null. Modes other than design time and runtime fall through and
        /// return null.
        /// </summary>
        public License GetEvalLicense(LicenseContext context, Type type, object instance, bool allowExceptions)
        {
            if (context == null)
            {
                throw new NullReferenceException("LicenseContext can't be NULL.");
            }

            if (context.UsageMode == LicenseUsageMode.Designtime)
            {
                try
                {
                    DesignTimeLicense dTL = new DesignTimeLicense();
                    DateTime dt = new DateTime();
                    string sPath = null;
                    // Both failures share one message here. In design-time mode, the catch below
                    // replaces it anyway.
                    if (!GetInstallPath(ref sPath) || !ReadDate(ref dt, sPath))
                        throw new Exception("Intsall Is Corrupted.");

                    // Whole days since the stored date. The install is accepted from 0 to 30 days
                    // inclusive: a date 10 days back passes, a date one day in the future gives -1
                    // and fails.
                    int days = ((TimeSpan)DateTime.Today.Subtract(dt)).Days;
                    if (days < 0 || days > 30)
                        throw new Exception("Intsall Is Corrupted.");
                    return dTL;
                }
                catch (Exception)
                {
                    // Every failure in the design-time branch, including a missing file or
                    // registry entry, surfaces as this single message.
                    throw new Exception("You have no design license for this library!");
                }
            }
            else if (context.UsageMode == LicenseUsageMode.Runtime)
            {
                // Runtime failures are not wrapped, so the caller sees the original "Intsall Is
                // Corrupted." exception.
                RuntimeLicense rTL = new RuntimeLicense();

                DateTime date = new DateTime();
                string installPath = null;
                if (!GetInstallPath(ref installPath) || !ReadDate(ref date, installPath))
                    throw new Exception("Intsall Is Corrupted.");

                int daysSinceIn = ((TimeSpan)DateTime.Today.Subtract(date)).Days;
                if (daysSinceIn < 0 || daysSinceIn > 30)
                    throw new Exception("Intsall Is Corrupted.");

                return rTL;
            }

            return null;
        }

        public License GetRetailLicense(LicenseContext context, Type type, object instance, bool allowExceptions)
        {
            return null;
        }

        public License GetDevLicense(LicenseContext context, Type type, object instance, bool allowExceptions)
        {
            return null;
        }

        public License GetDemoStrictLicense(LicenseContext context, Type type, object instance, bool allowExceptions)
        {
            return null;
        }

        public bool ValidateDemo(string src, string validated, bool checkLen)
        {
            return false;
        }

        /// <summary>
        /// Passed as the expected value to ValidateKey by DORVANEXDemoLicenseProvider.
        /// </summary>
        public static string RuntimeCode = "9<K87LM=\"=:9=\";6N;\"6?8=\"77?;MK=;>9:<";
        public static string DesignCode = "M;>K?88>\"9K7<\";7m<\"6<M>\"N?9MMN6:NNN7";
    }

    /// <summary>
    /// Applies the evaluation check directly on every call, without the once-per-process popup of
    /// the base GetLicense.
    /// </summary>
    public class DORVANEXEvalLicenseProvider : DORVANEXLicenseProvider
    {
        public override License GetLicense(LicenseContext context, Type type, object instance, bool allowExceptions)
        {
            if (context == null)
            {
                throw new NullReferenceException("LicenseContext can't be NULL.");
            }

            if (context.UsageMode == LicenseUsageMode.Designtime)
            {
                try
                {
                    DesignTimeLicense dTL = new DesignTimeLicense();
                    DateTime dt = new DateTime();
                    string sPath = null;
                    if (!GetInstallPath(ref sPath) || !ReadDate(ref dt, sPath))
                        throw new Exception("Intsall Is Corrupted.");

                    int days = ((TimeSpan)DateTime.Today.Subtract(dt)).Days;
                    if (days < 0 || days > 30)
                        throw new Exception("Intsall Is Corrupted.");
                    return dTL;
                }
                catch (Exception)
                {
                    throw new Exception("You have no design license for this library!");
                }
            }
            else if (context.UsageMode == LicenseUsageMode.Runtime)
            {
                RuntimeLicense rTL = new RuntimeLicense();

                DateTime date = new DateTime();
                string installPath = null;
                if (!GetInstallPath(ref installPath) || !ReadDate(ref date, installPath))
                    throw new Exception("Intsall Is Corrupted.");

                int daysSinceIn = ((TimeSpan)DateTime.Today.Subtract(date)).Days;
                if (daysSinceIn < 0 || daysSinceIn > 30)
                    throw new Exception("Intsall Is Corrupted.");

                return rTL;
            }

            return null;
        }
        /// <summary>
        /// Same positional XOR comparison as the base method.
        /// </summary>
        protected override bool ValidateKey(string src, string validated, bool checkLen)
        {
            int minLen, i;
            if (checkLen)
            {
                if (validated.Length == 0 || validated.Length != src.Length)
                    return false;
                minLen = validated.Length;
            }
            else
                minLen = Math.Min(src.Length, validated.Length);

            for (i = 0; i < minLen; ++i)
            {
                char[] arr1, arr2;
                char c1, c2;

                arr1 = src.ToCharArray();
                arr2 = validated.ToCharArray();

                c1 = arr1[i];
                c2 = arr2[i];
                if (((char)(c1 ^ 0x0f)) != c2)
                    return false;
            }
            return true;
        }
    }

    /// <summary>
    /// Grants a runtime license only while today's date falls inside a fixed window. Design-time
    /// refusal also shows EndLicenseDialogDemo.
    /// </summary>
    public class DORVANEXDemoLicenseProvider : DORVANEXLicenseProvider
    {
        public override License GetLicense(LicenseContext context, Type type, object instance, bool allowExceptions)
        {
            if (context == null)
            {
                throw new NullReferenceException("LicenseContext can't be NULL.");
            }
            if (context.UsageMode == LicenseUsageMode.Designtime)
            {
                RuntimeLicense rTL = new RuntimeLicense();
                string runtimeKey = GetRuntimeLicenseKey();

                // The override below decides on today's date alone, so the registry key read just
                // before it does not change the outcome.
                if (!ValidateKey(runtimeKey, RuntimeCode, true))
                {
                    EndLicenseDialogDemo dlg = new EndLicenseDialogDemo();
                    // Blocks until the user closes the dialog. Only then is the exception thrown.
                    dlg.ShowDialog();
                    throw new Exception(msgRuntime);
                }
                return rTL;
            }
            else if (context.UsageMode == LicenseUsageMode.Runtime)
            {
                RuntimeLicense rTL = new RuntimeLicense();

                string runtimeKey = GetRuntimeLicenseKey();
                // Runtime refusal throws the same message but shows no dialog.
                if (!ValidateKey(runtimeKey, RuntimeCode, true))
                {
                    throw new Exception(msgRuntime);
                }
                return rTL;
            }

            return null;
        }

        /// <summary>
        /// Returns true when today falls inclusively between the two fixed dates. All three
        /// arguments are ignored.
        /// </summary>
        protected override bool ValidateKey(string src, string validated, bool checkLen)
        {
            DateTime dtExpire = new DateTime(2006, 11, 11, 0, 0, 0);
            DateTime dtFrom = new DateTime(2006, 8, 11, 0, 0, 0);
            DateTime dt = DateTime.Today;

            if (DateTime.Compare(dt, dtExpire) > 0 || DateTime.Compare(dt, dtFrom) < 0)
                return false;

            return true;
        }
    }

    /// <summary>
    /// Always refuses design-time use. At runtime, it accepts only when the current AppDomain's
    /// friendly name matches one of four stored keys.
    /// </summary>
    public class DORVANEXDemoPackLicenseProvider : DORVANEXLicenseProvider
    {
        public override License GetLicense(LicenseContext context, Type type, object instance, bool allowExceptions)
        {
            if (context == null)
            {
                throw new NullReferenceException("LicenseContext can't be NULL.");
            }

            if (context.UsageMode == LicenseUsageMode.Designtime)
            {
                string msg = String.Concat("You have no design time license.");
                MessageBox.Show(msg, "License info");
                throw new LicenseException(type);
            }
            else if (context.UsageMode == LicenseUsageMode.Runtime)
            {
                AppDomain appDomain = AppDomain.CurrentDomain;
                string appDomainName = appDomain.FriendlyName;

                // Encoded keys compared through ValidateKey's XOR rule. Each character here XOR
                // 0x0f must equal the domain-name character at that position.
                string Key1 = "Y\\{vcjPHZF";
                string Key2 = "@z{c``dKjb`";
                string Key3 = "_ncj{{jKjb`";
                string Key4 = "[``c[f\u007FKjb`";

                bool valid = false;
                // checkLen is false, so only the length shared by the key and the domain name is
                // compared. The first matching key ends the chain.
                if (ValidateKey(Key1, appDomainName, false))
                    valid = true;
                else if (ValidateKey(Key2, appDomainName, false))
                    valid = true;
                else if (ValidateKey(Key3, appDomainName, false))
                    valid = true;
                else if (ValidateKey(Key4, appDomainName, false))
                    valid = true;

                if (!valid)
                {
                    // A message box appears before the LicenseException, so a refusal needs user
                    // interaction before it reaches the caller.
                    string msg = "A valid runtime license can't be granted for aplication domain " + appDomainName;
                    MessageBox.Show(msg, "License info");
                    throw new LicenseException(type);
                }
                return new RuntimeLicense();
            }

            return null;
        }
        /// <summary>
        /// Same positional XOR comparison as the base method.
        /// </summary>
        protected override bool ValidateKey(string src, string validated, bool checkLen)
        {
            int minLen, i;
            if (checkLen)
            {
                if (validated.Length == 0 || validated.Length != src.Length)
                    return false;
                minLen = validated.Length;
            }
            else
                minLen = Math.Min(src.Length, validated.Length);

            for (i = 0; i < minLen; ++i)
            {
                char[] arr1, arr2;
                char c1, c2;

                arr1 = src.ToCharArray();
                arr2 = validated.ToCharArray();

                c1 = arr1[i];
                c2 = arr2[i];
                if (((char)(c1 ^ 0x0f)) != c2)
                    return false;
            }
            return true;
        }
    }

    /// <summary>
    /// Grants a DesignTimeLicense for every call, without reading its arguments, so it succeeds
    /// even with a null context.
    /// </summary>
    public class DORVANEXDevLicenseProvider : DORVANEXLicenseProvider
    {
        public override License GetLicense(LicenseContext context, Type type, object instance, bool allowExceptions)
        {
            return new DesignTimeLicense();
        }
    }

}
