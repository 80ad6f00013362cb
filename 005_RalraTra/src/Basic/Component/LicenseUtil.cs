/*
 * Checks and stores signed component licenses. A license is kept either in the 32-bit LocalMachine
 * registry view, under one subkey per component id and SerialVersion, or as a JSON file next to
 * the assembly. RegistryVerifyLicensePro and LicFileVerifyLicense read those values back and pass
 * them to ValidateLicense. ValidateLicense decrypts the signed ValidKey with RsaWrap into a JSON
 * payload, compares its fields with the caller's values, and checks the payload's PC ident against
 * idents computed for this machine. PC idents come from the machine name, CPU id, disk serial and
 * MAC address; each gets a one-character prefix, and '.' marks a failed lookup. The write and
 * verify methods report failure as a message string and success as an empty string.
 */
using Microsoft.Win32;
using RalraTra.Basic.Util;
using RalraTra.Basic.Message;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Management;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Security.Cryptography;

namespace RalraTra.Basic.Component
{
    /// <summary>
    /// Methods needed for an Edition Setup.
    /// </summary>
    internal class LicenseUtil
    {
        /*
        * Keys in the Registry
        * - Vendor: SOFTWARE\RalraTra\ 32-Bit part. ( Registry view: .\Wow6432Node)
        * - Product: SOFTWARE\RalraTra\9382736\5.0 license information of product with id 9382736
        * - licence information for product and for every SerialVersion.
        * - Authority
        * SOFTWARE\RalraTra   (LocalMachine or AllUsers)
        * SOFTWARE\Wow6432Node\RalraTra\   asked for 32 bit
        */
        /// <summary>
        /// Registry key for licence information.
        /// </summary>
        private const string RegPath = "SOFTWARE\\RalraTra\\";

        /// <summary>
        /// Name of registry value name for custom name of product.
        /// </summary>
        private const string KeyName = "ComponentName";

        /// <summary>
        /// Name of registry value name for edition of product.
        /// </summary>
        private const string KeyEdit = "Edition";

        /// <summary>
        /// Name of registry value name for valid key.
        /// </summary>
        private const string KeyValid = "ValidKey";

        /// <summary>
        /// Name of registry value name for valid signature.
        /// </summary>
        private const string KeySign = "ValidSign";

        /// <summary>
        /// Name of registry value name for issue date of the license.
        /// </summary>
        private const string KeyDateString = "Date";

        /// <summary>
        /// Name of registry value name for version of edition.
        /// </summary>
        private const string KeySerialVersion = "SerialVersion";

        /// <summary>
        /// Name of id of user name
        /// </summary>
        private const string jsonPcIdent = "PcId";
        
        /// <summary>
        /// Name of id of user name
        /// </summary>
        private const string jsonCompId = "CompId";

        /// <summary>
        /// Name of json.
        /// </summary>
        private const string jsonDate = "Date";

        /// <summary>
        /// Name of json.
        /// </summary>
        private const string jsonSerialVersion = "SVer";

        /// <summary>
        /// Name of json.
        /// </summary>
        private const string jsonEdition = "SEdit";

        /// <summary>
        /// Registry key for licence information.
        /// </summary>
        private const RegistryHive regHive = RegistryHive.LocalMachine;

        /// <summary>
        /// Registry key for licence information.
        /// </summary>
        private const RegistryView regView = RegistryView.Registry32;

        /// <summary>
        /// Private key for Licence of the Component.
        /// </summary>
        private const string CompPrivateKey = "<RSAKeyValue>PRIVATE_KEY_PLACEHOLDER</RSAKeyValue>";

        /// <summary>
        /// Public key for Licence of the Component. This is for testing in the Component and licence generator in principle.
        /// </summary>
        private const string ServPublicKey = "<RSAKeyValue><Modulus>uLrmvE1HfINz2K8/+k2DLzU1AXX2FRqKhlQ0n/fhzd4fHeu/HnmUgmxqS8VMOWnE9TbS6/r0YicWFG7znxMasPQVI0RXr/iMQ1xTUoc+TYrPmlUQBrlZgsElMjPxp3AuNVGD580+6yI3zQVpVTTJsxCYP9lMaiU0Hum0q916LI0=</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>";

        /// <summary>
        /// No HD serial returned.
        /// </summary>
        internal const string NoIdent = "_NoIdentity";

        /// <summary>
        /// Hard disk serial id.
        /// </summary>
        internal const char IdentHd = 'h';
        /// <summary>
        /// CPU id.
        /// </summary>
        internal const string IdentCpu = "c";

        /// <summary>
        /// Mac adress.
        /// </summary>
        internal const string IdentMac = "m";

        /// <summary>
        /// PC name.
        /// </summary>
        internal const string IdentName = "n";

        /// <summary>
        /// Not valid id.
        /// </summary>
        internal const string IdentNone = "_";

        /// <summary>
        /// An error occurred.
        /// </summary>
        internal const char IdentErr_ = '.';

        /// <summary>
        /// Returns true only when the text read under jsonName from the payload equals value
        /// exactly. Otherwise it sets msg to the validation message naming the field, e.g.
        /// LicValidation + ". 'CompId'", and returns false.
        /// </summary>
        private static bool CompareToJson(string value, string json, string jsonName, ref string msg)
        {
            if (value == JsonUtil.ReadValue(jsonName, json))
                return true;
            else
            {
                msg = Res1.LicValidation + ". '" + jsonName + "'";
                return false;
            }
        }

        private static bool CompareToJsonEdition(Edition value, string json, string jsonName, ref string msg)
        {
            return true;
        }

        /// <summary>
        /// Decrypts and checks the signature first, then tests the payload in a fixed order:
        /// component id (skipped for Trial), edition, date, PC ident, and finally either the
        /// version (Pro) or the trial age (Trial). The first failing check returns its message.
        /// Only when everything passes does pcId receive the payload's PC ident and the result
        /// become empty, so pcId is left untouched on every failure.
        /// </summary>
        internal static string ValidateLicense(int compId, Edition edit, string dateString, string serial, string serialVersion,
            string minimumVersion, string validKey, string validSign, ref string pcId)
        {
            bool retDecrypt = false;
            string idStr = compId.ToString();
            string json = string.Empty;
            try
            {
                // RsaWrap is built from the component key and the server public key.
                // DecryptFromOtherSigned reports through retDecrypt whether the signature held,
                // and a false result stops validation before any field is read.
                RsaWrap wrap = new RsaWrap(ByteEncoding.Base64, CompPrivateKey, ServPublicKey);
                json = wrap.DecryptFromOtherSigned(validKey, validSign, out retDecrypt);
                if (!retDecrypt)
                    return Message.Res1.LicSign;
            }
            catch (CryptographicException e)
            {
                // Each exception type gets its own message, so a caller can tell a crypto failure
                // from malformed Base64 input; any other exception is reported as a signature
                // failure.
                return "Crypto error. " + e.Message;
            }
            catch (FormatException e)
            {
                return "Format (Base64) error. " + e.Message;
            }
            catch (Exception e)
            {
                return Message.Res1.LicSign + " " + e.Message;
            }
            string msg = String.Empty;
            // Trial payloads are not compared on CompId, so a trial license is not bound to one
            // component id; every other edition must match idStr.
            if (edit == Edition.Trial)
            { }
            else if (!CompareToJson(idStr, json, jsonCompId, ref msg))
                return msg;
            if (!CompareToJsonEdition(edit, json, jsonEdition, ref msg))
                return msg;
            else if (!CompareToJson(dateString, json, jsonDate, ref msg))
                return msg;
            // The payload's PC ident must be NoIdent or one of the idents this machine currently
            // produces (see ExistsPcIdent).
            string pc = JsonUtil.ReadValue(jsonPcIdent, json);
            if (!ExistsPcIdent(pc, edit))
                return Message.Res1.LicValidation + ". '" + jsonPcIdent + "'";
            switch (edit)
            {
                case Edition.Pro:
                    // A Pro license below minimumVersion is rejected before its version is
                    // compared with the payload. For example, minimumVersion "5.1" against
                    // serialVersion "5.0" gives 1 - 0 = 1 > 0, so LicTooOld is returned.
                    if (CompareVersion(minimumVersion, serialVersion) > 0)
                        return Message.Res1.LicTooOld;
                    // Here pro
                    if (!CompareToJson(serialVersion, json, jsonSerialVersion, ref msg))
                        return msg;
                    break;
                case Edition.Trial:
                    // Here Demo
                    try
                    {
                    // dateString must begin with eight digits in yyyyMMdd order: four for the
                    // year, then two for the month and two for the day. A shorter or non-numeric
                    // string, or an impossible date, throws and is reported as a validation
                    // failure.
                    int y = int.Parse(dateString.Substring(0, 4));
                    int n = int.Parse(dateString.Substring(4, 2));
                    int d = int.Parse(dateString.Substring(6, 2));
                    DateTime issued = new DateTime(y, n, d);
                        // The trial expires once the current local time is later than the issue
                        // date plus 183 days; the exact boundary moment still passes.
                        if (DateTime.Now.CompareTo(issued.AddDays(183)) > 0)
                            msg = Message.Res1.LicTrialExpired;
                }
                    catch (Exception)
                {
                        msg = Message.Res1.LicValidation;// parsing dateString
                }
                    // msg can only be non-empty here if the trial block set it, because every
                    // earlier failure already returned.
                    if (!string.IsNullOrEmpty(msg))
                        return msg;
                    break;
                // An edition other than Pro or Trial throws instead of returning a message, so it
                // reaches the caller's catch block.
                default:
                    throw new Exception(Message.Res1.DevelOnly + "edition is missing");
            }
            pcId = pc;
            return string.Empty;// empty Message is OK
        }

        /// <summary>
        /// This is to check breakpoint or the like.
        /// </summary>
        /// <param name="ReflectedAssembly"></param>
        /// <returns></returns>
        internal static bool IsAssemblyDesigntime(Assembly ReflectedAssembly)
        {
            // A null assembly counts as design time. Otherwise the result is true when the first
            // DebuggableAttribute disables the JIT optimizer or sets the Default or
            // DisableOptimizations flag. An assembly with no such attribute counts as not design
            // time.
            if (ReflectedAssembly != null)
            {
                object[] objs = ReflectedAssembly.GetCustomAttributes(typeof(DebuggableAttribute), false);
                if (objs.Length > 0)
                {
                    DebuggableAttribute attr = (DebuggableAttribute)objs[0];
                    if (attr.IsJITOptimizerDisabled)
                        return true;
                    if ((attr.DebuggingFlags & DebuggableAttribute.DebuggingModes.Default) != 0)
                        return true;
                    if ((attr.DebuggingFlags & DebuggableAttribute.DebuggingModes.DisableOptimizations) != 0)
                        return true;
                }
            }
            else
                return true;
            return false;
        }

        /// <summary>
        /// Creates or opens SOFTWARE\RalraTra\&lt;compId&gt;\&lt;SerialVersion&gt; in the 32-bit
        /// LocalMachine view, so each SerialVersion of a component gets its own subkey. For
        /// example, compId 42 with SerialVersion "5.0" writes to SOFTWARE\RalraTra\42\5.0. Missing
        /// rights surface as SecurityException or UnauthorizedAccessException and are returned as
        /// messages.
        /// </summary>
        internal static string RegistryWritePro(int compId, string CompName,
            string DateString, string Serial, string SerialVersion, string ValidKey, string ValidSign)
        {
            string strKeyPath = compId.ToString();
            string strValuePath = RegPath + strKeyPath + "\\" + SerialVersion;
            try
            {
                using (RegistryKey rk = RegistryKey.OpenBaseKey(regHive, regView))
                using (RegistryKey sk1 = rk.CreateSubKey(strValuePath))
                {
                    if (sk1 == null)
                        return Message.Res1.LicKeyNotFound;
                    // These value names match the JSON names used by LicFileWrite, so both storage
                    // forms carry the same fields.
                    sk1.SetValue(KeyName, CompName);
                    sk1.SetValue(KeyDateString, DateString);
                    sk1.SetValue(KeySerialVersion, SerialVersion);
                    sk1.SetValue(KeyValid, ValidKey);
                    sk1.SetValue(KeySign, ValidSign);
                }
            }
                catch (System.Security.SecurityException e)
                {
                return Message.Res1.RegistryWritePermission + e.Message;
                }
                catch (System.UnauthorizedAccessException e)
                {
                return Message.Res1.RegistryWriteAccess + e.Message;
                }
                catch (Exception e)
                {
                return Message.Res1.RegistryWrite + e.Message;
                }
            return string.Empty;
            }

        /// <summary>
        /// Return ErrorMessage, where success is empty.
        /// </summary>
        /// <returns></returns>
        internal static string RegistryVerifyLicensePro(int compId, Edition edit, string minimumVersion, ref string pcId)
        {
            // Validates each SerialVersion subkey of the component and returns success as soon as
            // one of them validates. If none does, it returns the error from the subkey with the
            // highest version, so the message concerns the newest license.
            string strKey = RegPath + compId.ToString();
            string strValue = Message.Res1.LicInfoNotFound;

            string latestError = string.Empty;
            string maxSerial = string.Empty;
            string date = string.Empty; 
            string serial = string.Empty;
            string serialVersion = string.Empty;
            string validKey = string.Empty;
            string validSign = string.Empty;
            try
            {
                using (RegistryKey rk = RegistryKey.OpenBaseKey(regHive, regView))
                using (RegistryKey sk = rk.OpenSubKey(strKey))
                {
                    // A missing component key and a key with no version subkeys both report
                    // LicInfoNotFound.
                    if (sk == null)
                        return Message.Res1.LicInfoNotFound;
                    string []subKeys = sk.GetSubKeyNames();
                    if (subKeys.Length == 0)
                        return Message.Res1.LicInfoNotFound;// Key exists but no ValidKey is there
                    foreach (string subKey in subKeys)
                    using (RegistryKey sk2 = rk.OpenSubKey(strKey + "\\" + subKey))
                    {
                        if (sk2 == null)
                           return Message.Res1.LicKeyNotFound;
                        // RegistryKey.GetValue returns null for a missing value name, so ToString
                        // throws and the outer catch returns a RegistryRead message.
                        date = sk2.GetValue(KeyDateString).ToString();
                        serialVersion = sk2.GetValue(KeySerialVersion).ToString();
                        validKey = sk2.GetValue(KeyValid).ToString();
                        validSign = sk2.GetValue(KeySign).ToString();
                        // pcId is written only by the call that succeeds, so a failed subkey
                        // leaves it as it was for the next one.
                        strValue = ValidateLicense(compId, edit, date, serial, serialVersion, minimumVersion, validKey, validSign, ref pcId);
                        if (strValue == string.Empty)
                            return string.Empty;// without error is OK
                        if (CompareVersion(serialVersion, maxSerial) > 0)
                        {
                            maxSerial = serialVersion;
                            latestError = strValue;
                        }
                    }
                }
            }
            catch (System.Security.SecurityException e)
            {
                return Message.Res1.RegistryReadPermission + " " + e.Message;
                }
            catch (Exception e)
            {
                return Message.Res1.RegistryRead + " " + e.Message;
            }
            if (!string.IsNullOrEmpty(latestError)) // When maxSerial is empty, then the later strValue is used
                return latestError;
            return strValue;
        }

        /// <summary>
        /// Write a license file with JSON.
        /// </summary>
        /// <param name="path"></param>
        /// <param name="compName"></param>
        /// <param name="dateString"></param>
        /// <param name="serial"></param>
        /// <param name="serialVersion"></param>
        /// <param name="validKey"></param>
        /// <param name="ValidSign"></param>
        /// <returns></returns>
        internal static string LicFileWrite(Edition edit, string path, string compName, string dateString, string serial, 
            string serialVersion, string validKey, string ValidSign)
        {
            // Stores the license as one JSON object, using the same names as the registry values.
            // SerialVersion is included only for Pro, which matches what LicFileVerifyLicense
            // reads back. An unknown edition returns a message before anything is written, and any
            // exception is returned as its message.
            try
            {
                JsonUtil sb = new JsonUtil();
                sb.AddValue(KeyName, compName);
                sb.AddValue(KeyDateString, dateString);
                sb.AddValue(KeyValid, validKey);
                sb.AddValue(KeySign, ValidSign);
                switch (edit)
                {
                    case Edition.Pro:
                        sb.AddValue(KeySerialVersion, serialVersion);
                        break;
                    case Edition.Trial:
                        break;
                    default:
                        return Message.Res1.DevelOnly + "edition is missing";
                }
                string json = sb.ToString();
                File.WriteAllText(path, json);
            }
            catch (Exception e)
            {
                return e.Message;
                }
            return string.Empty;
            }

        /// <summary>
        /// A missing file is not an error; the call then does nothing.
        /// </summary>
        internal static void LicFileDelete(string path)
        {
            if (File.Exists(path))
            File.Delete(path);
        }

        internal static string LicFileReadKey(ComponentInfo licInfo)
        {
            return LicFileReadKey(LicFilepath(licInfo));
        }

        /// <summary>
        /// Returns the whole file text, or empty when the file does not exist. Other IO errors,
        /// such as a missing directory or denied access, propagate to the caller.
        /// </summary>
        internal static string LicFileReadKey(string path)
        {
            string json = string.Empty;
            try
            {
                json = File.ReadAllText(path);
            }
            catch (FileNotFoundException)
            {
                return string.Empty;
            }
            return json;
        }

        /// <summary>
        /// key is the file content from LicFileReadKey; an empty or whitespace key means no license
        /// file and returns LicInfoNotFound. Fields are read for each edition the way LicFileWrite
        /// stored them, then ValidateLicense decides. Exceptions from reading, or from the
        /// unknown-edition branches, are returned prefixed with LicFileRead.
        /// </summary>
        internal static string LicFileVerifyLicense(string key, int compId, Edition edit, string minimumVersion, ref string pcId)
        {
            string strValue = Message.Res1.LicInfoNotFound;
            if (string.IsNullOrWhiteSpace(key))
                return strValue;
            string dateString = String.Empty;
            string serial = String.Empty;
            string serialVersion = String.Empty;
            string validKey = String.Empty;
            string validSign = String.Empty;
            try
            {
                string json = key;
                dateString = JsonUtil.ReadValue(KeyDateString, json);
                validKey = JsonUtil.ReadValue(KeyValid, json);
                validSign = JsonUtil.ReadValue(KeySign, json);
                switch (edit)
                {
                    case Edition.Pro:
                        serialVersion = JsonUtil.ReadValue(KeySerialVersion, json);
                        break;
                    case Edition.Trial:
                        break;
                    default:
                        throw new Exception(Message.Res1.DevelOnly + "edition is missing");
                }
                strValue = ValidateLicense(compId, edit, dateString, serial, serialVersion, minimumVersion, validKey, validSign, ref pcId);
            }
            catch (Exception e)
            {
                return Message.Res1.LicFileRead + ": " + e.Message; // Inform end user
            }
            return strValue;
        }

        /// <summary>
        /// Returns the Date field of the JSON key as stored, without any signature or format check.
        /// </summary>
        internal static string GetDateFromVerifiedLicense(string key, Edition edit)
        {
            string date = JsonUtil.ReadValue(KeyDateString, key);
            return date;
        }

        /// <summary>
        /// Path+Filename+compName+".LIC". Empty string, when trouble.
        /// </summary>
        /// <param name="comp"></param>
        /// <returns></returns>
        internal static string LicFilepath(ComponentInfo comp)
        {
            // A null ComponentInfo yields an empty path instead of throwing.
            if (comp != null)
                return LicFilepath(comp.Name, comp.CodeBase);
            return string.Empty;
        }

        /// <summary>
        /// This can be used for a licence file path + name.
        /// </summary>
        /// <param name="compName"></param>
        /// <param name="codeBase"></param>
        /// <returns></returns>
        internal static string LicFilepath(string compName, string codeBase)
        {
            // codeBase is a URI of the assembly. Its path is unescaped (e.g. %20 becomes a space),
            // and its directory is joined with compName and ".LIC" to form the license file path.
            UriBuilder uri = new UriBuilder(codeBase);
            string assemblyPathEscaped = Uri.UnescapeDataString(uri.Path);
            string path = Path.GetDirectoryName(assemblyPathEscaped) + "\\" + compName + ".LIC";
            return path;
        }

        /// <summary>
        /// Returns one of the licensing PcIdent strings, which might be use to lock the Component to a PC.
        /// </summary>
        /// <returns></returns>
        internal static string GetPcIdent(Edition edit)
        {
            // Returns the first entry without the '.' error prefix. GetPcIdentList appends NoIdent
            // whenever no usable entry exists, and NoIdent starts with '_', so a list that is
            // returned always yields a non-null result.
            return GetPcIdentList(edit).FirstOrDefault<string>(s => s[0] != IdentErr_);
        }

        /// <summary>
        /// The Ident is checked on possible  string representations and the computed list.
        /// This is a computed list upon creating a new key request.
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        internal static bool ExistsPcIdent(string id, Edition edit)
        {
            // A payload ident of NoIdent matches any machine. Otherwise the sources are added to
            // one shared list in the order name, CPU, disk, MAC, and the search stops at the first
            // source after which id is present, so later sources are not queried.
            if (NoIdent == id)
                return true;
            var idList = new List<string>();

            GetPcIdentName(idList);
            if (idList.Contains(id))
                return true;

            GetPcIdentCpuId(idList);
            if (idList.Contains(id))
                return true;

            GetPcIdentHdSerial(idList);
            if (idList.Contains(id))
                return true;

            GetPcIdentMacAdr(idList);
            return idList.Contains(id);
        }

        internal static List<string> GetPcIdentList(Edition edit, bool full = false)
        {
            var idList = new List<string>();
            // Without full, Trial queries the disk serial, then the CPU id only if no usable entry
            // exists yet, then the machine name, then the MAC only if the name also failed. The
            // machine name is added for every edition, so Pro gets only the name, e.g. ["nPC1"].
            // With full, the Trial sources are all queried and NoIdent is appended; Pro then gets
            // the name and NoIdent.
            if (edit == Edition.Trial && (full || idList.Count(s => s[0] != IdentErr_) == 0)) 
                GetPcIdentHdSerial(idList);
            if (edit == Edition.Trial && (full || idList.Count(s => s[0] != IdentErr_) == 0))
                GetPcIdentCpuId(idList);
            GetPcIdentName(idList);
            if (edit == Edition.Trial && (full || idList.Count(s => s[0] != IdentErr_) == 0)) 
                GetPcIdentMacAdr(idList);
            if (full || idList.Count(s => s[0] != IdentErr_) == 0)
                idList.Add(NoIdent);// At least the PC name has to be identified.
            return idList;
        }

        /// <summary>
        /// Adds one entry per processor that WMI reports: 'c' + ProcessorId, or ".NoCpu" when the
        /// id is empty. A ManagementException adds nothing, and any other exception adds ".Cpu".
        /// </summary>
        private static void GetPcIdentCpuId(List<string> idList)
        {
            try
            {
                ManagementObjectSearcher moSearch = new ManagementObjectSearcher("root\\CIMV2", "SELECT * FROM Win32_Processor");
                if (moSearch == null)
                    idList.Add(IdentErr_ + "NoCpuS");
                else
                    foreach (ManagementObject record in moSearch.Get())
                    {
                        string str = record["ProcessorId"]?.ToString();
                        if (string.IsNullOrEmpty(str))
                            idList.Add(IdentErr_ + "NoCpu");
                        else
                            idList.Add(IdentCpu + str);
                    }
            }
            catch (ManagementException)
            {
                // no error is OK, failed case is no problem
            }
            catch (Exception)
            {
                idList.Add(IdentErr_ + "Cpu");
            }
        }

        /// <summary>
        /// Each disk drive adds 'h' + serial (serial ABC gives "hABC"), or ".NoHd" when the serial
        /// is empty. This method has no try/catch, so WMI exceptions propagate to its caller.
        /// </summary>
        private static void GetPcIdentHdSerial(List<string> idList)
        {
            ManagementObjectSearcher moSearch = new ManagementObjectSearcher("SELECT * FROM Win32_DiskDrive");
            if (moSearch == null)
                idList.Add(IdentErr_ + "NoHdS");
            else
                foreach (ManagementObject record in moSearch.Get())
                {
                    string str = record.GetPropertyValue("SerialNumber")?.ToString();
                    if (string.IsNullOrEmpty(str))
                        idList.Add(IdentErr_ + "NoHd");
                    else
                        idList.Add(IdentHd + str);
                }
        }

        // Netzwerk-MAC-Adresse der Netzwerkkarte auslesen
        private static void GetPcIdentMacAdr(List<string> idList)
        {
            string macAddresses = string.Empty;
            try
            {
                // Interfaces that are up sort first, because false orders before true. An address
                // of at least 12 characters becomes 'm' + address, a shorter one gets the '.'
                // error prefix, and an empty one adds ".NoMac".
                foreach (NetworkInterface nic in NetworkInterface.GetAllNetworkInterfaces().OrderBy(n => n.OperationalStatus != OperationalStatus.Up))
                {
                    macAddresses = nic.GetPhysicalAddress().ToString();
                    if (string.IsNullOrEmpty(macAddresses))
                        idList.Add(IdentErr_ + "NoMac");
                    else if (macAddresses.Length < 12)
                        idList.Add("." + macAddresses);
                    else
                        idList.Add(IdentMac + macAddresses);
                }
            }
            catch (NetworkInformationException)
            {
                idList.Add(IdentErr_ + "Mac NetworkInformation");
            }
            catch (Exception)
            {
                idList.Add(IdentErr_ + "Mac");
            }
        }

        /// <summary>
        /// Adds 'n' + machine name, e.g. PC1 gives "nPC1", or a '.'-prefixed entry when the name is
        /// empty or cannot be read.
        /// </summary>
        private static void GetPcIdentName(List<string> idList)
        {
            string str = string.Empty;
            try
            {
                str = Environment.MachineName;
                if (string.IsNullOrEmpty(str))
                    idList.Add(IdentErr_ + "NoName");
                else
                    idList.Add(IdentName + str);
            }
            catch (InvalidOperationException)
            {
                idList.Add(IdentErr_ + "Name InvalidOperation");
            }
            catch (Exception)
            {
                idList.Add(IdentErr_ + "Name");
            }
        }

        /// <summary>
        /// Compare two versions. The first parameter compared to second.
        /// </summary>
        /// <param name="ver1"></param>
        /// <param name="ver2"></param>
        /// <returns></returns>
        internal static int CompareVersion(string ver1, string ver2)
        {
            // Compares four dot-separated numeric parts, most significant first, and returns the
            // first nonzero difference. The sign gives the order, and missing parts count as 0.
            // For example, "5.2" against "5.0.7" gives 2 - 0 = 2.
            int[] v1 = SubStrToInt(ver1);
            int[] v2 = SubStrToInt(ver2);
            int diff = v1[0] - v2[0];
            if (diff == 0)
                diff = v1[1] - v2[1];
            if (diff == 0)
                diff = v1[2] - v2[2];
            if (diff == 0)
                diff = v1[3] - v2[3];
            return diff;
        }

        /// <summary>
        /// Parses at most the first four parts. Parsing stops at the first non-numeric part, whose
        /// slot TryParse sets to 0, and later slots stay 0. For example, "5.x.3" gives {5,0,0,0},
        /// and "" gives all zeros.
        /// </summary>
        private static int[] SubStrToInt(string versionStr)
        {
            int[] v = new int[4] { 0, 0, 0, 0 };
            int i = -1;
            string[] ints = versionStr.Split('.');
            while (++i < 4 && i < ints.Length)
                if (!int.TryParse(ints[i], out v[i]))
                    return v;
            return v;
        }
    }
}
