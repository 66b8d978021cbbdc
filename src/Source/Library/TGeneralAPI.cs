/*
 * Static helpers used by the downloader: human-readable byte sizes, file MD5 digests as uppercase
 * hex and their comparison with an expected digest, loading an icon from an embedded resource, and
 * the running assembly's version string.
 */
using System;
using System.Text;
using System.IO;
using System.Security.Cryptography;
using System.Reflection;
using System.Drawing;

namespace LanraRio.Source.Library
{
    public class TGeneralAPI
    {
        public static string FormatBytes(long In_Bytes)
        {
            string[] suf = { "GB", "MB", "KB", "Bytes" };
            // Starts at 1024^3 and divides by 1024 for each suffix, using the first unit the value
            // reaches. For example, 1536 gives "1.5 KB", while 0 or negative input falls through
            // to "0 Bytes".
            long divider = (long)Math.Pow(1024, suf.Length - 1);
            foreach (string si in suf)
            {
                if (In_Bytes >= divider)
                {
                    return string.Format("{0:##.##} {1}", decimal.Divide(In_Bytes, divider), si);
                }
                divider /= 1024;
            }
            return "0 Bytes";
        }

        public static bool VerifyMD5(string In_MD5, string In_FilePath)
        {
            // The expected digest is uppercased to match the X2 output. A missing file hashes to
            // an empty string, so only an empty expected value would match it.
            return (In_MD5.ToUpper() == GetFileHash(In_FilePath));
        }

        public static string GetFileHash(string In_FilePath)
        {
            if (!File.Exists(In_FilePath))
            {
                return string.Empty;
            }

            StringBuilder sbHashCode = new StringBuilder();
            using (FileStream fs = new FileStream(In_FilePath, FileMode.Open))
            {
                MD5CryptoServiceProvider MD5 = new MD5CryptoServiceProvider();
                byte[] arrayMD5 = MD5.ComputeHash(fs);
                fs.Close();

                foreach (byte Code in arrayMD5)
                    sbHashCode.Append(Code.ToString("X2"));
            }
            return sbHashCode.ToString();
        }

        public static Icon GetSystemIcon(string In_ResourceName)
        {
            System.Reflection.Assembly exe = System.Reflection.Assembly.GetExecutingAssembly();
            System.IO.Stream iconStream = null;
            Icon I = null;
            try
            {
                string SolutionName = exe.GetName().Name;
                // Names that do not already start with the assembly name get it as a prefix. Any
                // failure, including a missing resource, returns null.
                if (In_ResourceName.IndexOf(SolutionName) != 0)
                    In_ResourceName = SolutionName + "." + In_ResourceName;
                iconStream = exe.GetManifestResourceStream(In_ResourceName);
                I = new Icon(iconStream);
            }
            catch (Exception) 
            {
            }
            return I;
        }

        public static string GetVersion
        {
            get
            {
                return Assembly.GetExecutingAssembly().GetName().Version.ToString();
            }
        }
    }
}
