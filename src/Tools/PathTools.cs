using System;
using System.Collections.Generic;
using System.IO;

namespace Siemens.Automation.Setup.SIALib.Tools
{
  /// <summary>
  /// Tools for path handling
  /// </summary>
  public class PathTools
  {
    #region Private Data
    /// <summary>
    /// Filled on the first call and shared by the whole process. Drives that appear or become ready
    /// later are not seen unless refresh is true.
    /// </summary>
    static private List<string> s_LocalDrives = null;
    #endregion

    #region Public Static
    /// <summary>
    /// Returns the path-strings of all local drives.
    /// </summary>
    public static List<string> GetLocalDriveLetters()
    {
      return GetLocalDriveLetters(false);
    }

    /// <summary>
    /// Returns path-strings of local drives only.
    /// If called with refresh = true no cached data are used.
    /// </summary>
    /// <param name="refresh"></param>
    public static List<string> GetLocalDriveLetters(bool refresh)
    {
      // Callers get a copy, so changing the returned list does not touch the cache.
      List<string> driveLetters = new List<string>();

      // Test if cached or refresh
      if ((null == s_LocalDrives) || (refresh))
      {
        s_LocalDrives = new List<string>();
        // Find out which local drives exist
        DriveInfo[] allDrives = DriveInfo.GetDrives();
        
        // For each connected local drive check if ready
        foreach (DriveInfo curDrive in allDrives)
        {
          // Only fixed drives that are ready count. Removable, network and optical drives are
          // excluded, and so are fixed drives that are not ready.
          if (curDrive.DriveType == DriveType.Fixed)
          {
            if (curDrive.IsReady)
            {
              // Names have the form "C:\".
              s_LocalDrives.Add(curDrive.Name);
            }
          }
        }
      }

      if (null != s_LocalDrives)
      {
        driveLetters = new List<string>(s_LocalDrives);
      }
      
      return driveLetters;
    }

    /// <summary>
    /// Returns true if given driveLetter represents a local drive.
    /// Returns false otherwise. Local drives are fix(hd or ssd)
    /// and always ready.
    /// Accepts many formats "C" or "C:" or "C:\"
    /// </summary>
    /// <param name="driveLetter"></param>
    /// <returns></returns>
    public static bool IsLocalDrive(string driveLetter)
    {
      bool retValue = false;

      // Null or empty input returns false.
      if (!String.IsNullOrEmpty(driveLetter))
      {
        // shorten drive-letter
        if (driveLetter.EndsWith(Path.DirectorySeparatorChar.ToString(), StringComparison.OrdinalIgnoreCase))
          driveLetter = driveLetter.Substring(0, driveLetter.Length - 1);
        // "C:\" becomes "C:" and then "C". Only one trailing separator and one colon are removed.
        if (driveLetter.EndsWith(":", StringComparison.OrdinalIgnoreCase))
          driveLetter = driveLetter.Substring(0, driveLetter.Length - 1);
      
        // Uses the cached list, so a drive that became ready after the first call is not found.
        List<String> localDriveLetters = GetLocalDriveLetters();

        // Cleanup the "C:\" path to "C"
        foreach (string curLetter in localDriveLetters)
        {
          // The cached "C:\" becomes "C". The comparison ignores case, so "c" matches.
          string trimmedLetter = curLetter.TrimEnd(new char[] { Path.DirectorySeparatorChar, ':' });
          if (String.Compare(trimmedLetter, driveLetter, StringComparison.OrdinalIgnoreCase) == 0)
          {
            retValue = true;
            break;
          }
        }
      }

      return retValue;
    }

    /// <summary>
    /// Checks a given string path for following cases:
    /// - Is not empty
    /// - Does not use \\ as seperator (if the path contains twice or more seperators)
    /// - Does not contain illegal characters
    /// - DriveLetter exists and is local
    /// Returns true if path is considered to be valid as string (actually the return value tells if the file name itself is
    /// valid for using it as path). Returns false otherwise.
    /// <param name="pathToCheck">A string to check for path validity.</param>
    /// </summary>
    public static bool IsValidLocalPath(string pathToCheck)
    {
      string tmpReason;
      return IsValidLocalPath(pathToCheck, out tmpReason);
    }

    /// <summary>
    /// Checks a given string path for following cases:
    /// - Is not empty
    /// - Does not use \\ as seperator (if the path contains twice or more seperators)
    /// - Does not contain illegal characters
    /// - DriveLetter exists and is local
    /// Returns true if path is considered to be valid as string (actually the return value tells if the file name itself is
    /// valid for using it as path). Returns false otherwise and provides reason as out-parameter.
    /// <param name="pathToCheck">A string to check for path validity.</param>
    /// <param name="errReason">Reason why IsValid fails</param>
    /// </summary>
    public static bool IsValidLocalPath(string pathToCheck, out string errReason)
    {
      bool retValue = false;
      // Also the reason for input like "\", which becomes empty after trimming.
      errReason = "Empty path";
      // Currently trailing and leading \" are allowed, so cleanup first to make parts validity possible.
      if (!String.IsNullOrEmpty(pathToCheck))
      {
        // Only one leading and one trailing separator are removed. "\\server\share" keeps one
        // leading separator, gives an empty first segment and fails as a duplicated separator.
        if (pathToCheck.StartsWith(Path.DirectorySeparatorChar.ToString(), StringComparison.OrdinalIgnoreCase))
        {
          pathToCheck = pathToCheck.Substring(1);
        }

        if (pathToCheck.EndsWith(Path.DirectorySeparatorChar.ToString(), StringComparison.OrdinalIgnoreCase))
        {
          pathToCheck = pathToCheck.Substring(0, pathToCheck.Length - 1);
        }
      }
      if (!String.IsNullOrEmpty(pathToCheck))
      {
        errReason = null;
        retValue = true;
        // Split keeps empty entries. For example, "C:\\Temp" gives "C:", "" and "Temp".
        string[] splittedPath = pathToCheck.Split(new char[] {Path.DirectorySeparatorChar});
        foreach (String curString in splittedPath)
        {
          if (String.IsNullOrEmpty(curString))
          {
            errReason = "Contains duplicated path separator";
            retValue = false;
            break;
          }
        }
        if (retValue)
        {
          // Check DriveLetter
          int firstIdx = 0;
          // The first segment is treated as a drive only if it ends with a colon. "Temp\a" skips
          // the drive check and every segment is checked as a name.
          string driveLetter = splittedPath[0];
          // Check if it's a drive letter
          if (driveLetter.EndsWith(":", StringComparison.OrdinalIgnoreCase))
          {
            // Skip the first one for futher checks
            firstIdx = 1;
            // "C:" has the right shape; "CD:" and "1:" do not.
            if ((driveLetter.Length == 2) && (Char.IsLetter(driveLetter[0])))
            {
              driveLetter = driveLetter[0].ToString();
              errReason = "Non existent, not ready or not local drive";
              retValue = false;
              if (PathTools.IsLocalDrive(driveLetter))
              {
                errReason = null;
                retValue = true;
              }
            }
            else
            {
              errReason = "DriveLetter is either too long or of wrong format";
              retValue = false;
            }
          }

          // Drive Letter already checked
          if (retValue)
          {
            // Segments start at firstIdx because "C:" contains a colon, which is an invalid file
            // name character. A colon in a later segment, as in "C:\a:b", fails.
            errReason = null;
            for (int i = firstIdx; i < splittedPath.Length; i++ )
            {
              if (!PathTools.IsValidFileName(splittedPath[i], out errReason))
              {
                retValue = false;
                break;
              }
            }
          }
        }
      }
      return retValue;
    }

    /// <summary>
    /// Checks a given string path for inalid characters.
    /// Returns true if name is considered to be valid as string (actually the return value tells if the file name itself is
    /// valid for using it as name). Returns false otherwise.
    /// <param name="nameToCheck">A string to check for name validity.</param>
    /// </summary>
    public static bool IsValidFileName(string nameToCheck)
    {
      string tmpReason;
      return IsValidFileName(nameToCheck, out tmpReason);
    }

    /// <summary>
    /// Checks a given string path for inalid characters.
    /// Returns true if name is considered to be valid as string (actually the return value tells if the file name itself is
    /// valid for using it as name). Returns false otherwise and provides reason as out-parameter.
    /// <param name="nameToCheck">A string to check for name validity.</param>
    /// <param name="errReason">Reason why IsValid fails</param>
    /// </summary>
    public static bool IsValidFileName(string nameToCheck, out string errReason)
    {
      bool retValue = false;
      errReason = "Empty name";
      if (!String.IsNullOrEmpty(nameToCheck))
      {
        errReason = null;
        retValue = true;
        // Only single characters are checked against Path.GetInvalidFileNameChars, which includes
        // the path separators.
        List<char> forbiddenChars = new List<char>(Path.GetInvalidFileNameChars());
        foreach (char curChar in nameToCheck)
        {
          if (forbiddenChars.Contains(curChar))
          {
            // For example, '?' gives "Contains invalid character: 63 '?'".
            errReason = String.Format("Contains invalid character: {0} '{1}'", (int)curChar, curChar);
            retValue = false;
            break;
          }
        }
      }
      return retValue;
    }
    #endregion
  }
}
