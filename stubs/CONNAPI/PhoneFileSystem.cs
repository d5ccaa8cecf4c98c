// Stand-in for the phone and its native connectivity library (CONNAPI), neither of which can be
// had here. The phone's file system is the folder Phone/ under the working folder: the phone path
// \\C:\Data\PWBook\ is Phone/C/Data/PWBook/. The phone counts as connected while Phone/ exists.
// Each call reports failure by its result instead of throwing.
namespace CONNAPI
{
    using System;
    using System.Collections;
    using System.IO;

    static class PhoneFileSystem
    {
        private const string KPhoneRoot = "Phone";
        private static bool iConnected;

        /// <summary>Opens the connection; true when the phone is connected.</summary>
        public static bool Open()
        {
            iConnected = Directory.Exists(KPhoneRoot);
            return iConnected;
        }

        public static void Close()
        {
            iConnected = false;
        }

        /// <summary>Adds the names of the files in a phone folder to aNames.</summary>
        public static bool ListFiles(string aPhoneFolder, ArrayList aNames)
        {
            try
            {
                foreach (string path in Directory.GetFiles(MapPhonePath(aPhoneFolder)))
                {
                    aNames.Add(Path.GetFileName(path));
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Copies one file in the direction that aOptions names (CONA_DIRECT_PHONE_TO_PC or
        /// CONA_DIRECT_PC_TO_PHONE); CONA_OVERWRITE lets it replace a file of the same name.
        /// </summary>
        public static bool CopyFile(uint aOptions, string aFileName, string aSourceFolder, string aTargetFolder)
        {
            bool toPC = (aOptions & CONAPI_CONSTANTS.CONA_DIRECT_PHONE_TO_PC) != 0;
            bool toPhone = (aOptions & CONAPI_CONSTANTS.CONA_DIRECT_PC_TO_PHONE) != 0;
            if (toPC == toPhone)
            {
                return false;
            }
            try
            {
                string source = Path.Combine(toPC ? MapPhonePath(aSourceFolder) : aSourceFolder, aFileName);
                string target = Path.Combine(toPhone ? MapPhonePath(aTargetFolder) : aTargetFolder, aFileName);
                File.Copy(source, target, (aOptions & CONAPI_CONSTANTS.CONA_OVERWRITE) != 0);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public static bool DeleteFile(string aPhoneFolder, string aFileName)
        {
            try
            {
                string path = Path.Combine(MapPhonePath(aPhoneFolder), aFileName);
                if (!File.Exists(path))
                {
                    return false;
                }
                File.Delete(path);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>Maps a phone path such as \\C:\Data\PWBook\ into Phone/; throws while not connected.</summary>
        private static string MapPhonePath(string aPhonePath)
        {
            if (!iConnected)
            {
                throw new IOException("The phone is not connected.");
            }
            return Path.Combine(KPhoneRoot, aPhonePath.TrimStart('\\').Replace(":", "").Replace('\\', '/'));
        }
    }
}
