using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Resources;

namespace CodeMeter
{

  /// <summary><para>This class implements methods and properties to access a CodeMeter IniFile.</para></summary>
  internal class IniDocument : ConfigBase
  {

    /// <summary>
    /// Reads use asLines, which is split from the text given to Load. Writes only append to
    /// sContent, so entries written after Load are not seen by reads until the content is loaded
    /// again.
    /// </summary>
    string sContent;
    string[] asLines;
    List<string> alSections;
    SortedList htProperties;
    string sLastSection;


    /// <summary>
    /// Creates an empty ini document
    /// </summary>
    public IniDocument() 
    {
      alSections = new List<string>();
      htProperties = new SortedList();
      sContent="";
      asLines = new string[0];
    }

    /// <summary>
    /// Initializes the object and reads in all lines
    /// </summary>
    /// <param name="sContent">Content of an IniFile to be read in</param>
    /// <param name="conType">Container type; lines are only read for the ini file type</param>
    public override void Load(string sContent, uint conType)
    { int i;

      this.sContent = sContent;
      // For any other container type no lines are kept. Lookups then return their defaults or
      // false, while GetContent still returns the text.
      if (Constants.ConTypeIniFile != conType)
        asLines = new string[0];
      else
      {
        // Trimming each line also drops the '\r' of CRLF line ends and any indentation.
        asLines = sContent.Split('\n');
        for (i = 0; i < asLines.Length; i++)
          asLines[i] = asLines[i].Trim();
      }
    }

    /// <summary>
    /// Returns the content of the IniFile to save
    /// </summary>
    /// <returns>IniFile content</returns>
    public override string GetContent()
    { return sContent; 
    }

    /// <summary>
    /// Checks whether the actual section exists.
    /// </summary>
    /// <returns>True if the section header of the actual section is found</returns>
    public override bool HasSection()
    { string sHeader = "[" + sLastSection + "]";

      foreach (string sLine in asLines)
      {
        // A header has at least three characters. With no section set the header is "[]", which
        // never matches.
        if (sLine.Length > 2 && sLine == sHeader)
          return true;
      }
      return false;
    }

    /// <summary>
    /// Appends the given lines as a new section named by the actual section.
    /// </summary>
    /// <param name="alLines">Lines of the new section</param>
    public override void SetLines(IEnumerable<string> alLines)
    { StringBuilder sb = new StringBuilder();

      foreach (string sLine in alLines)
      {
        sb.Append(sLine);
        sb.Append('\n');
      }
      // Always appends a new header, even if the section already exists; lookups then stop at the
      // first matching header.
      AppendSection(sb.ToString(), '\0');
    }


    /// <summary>
    /// Get list of all section names held in this IniFile.
    /// </summary>
    /// <param name="alSectionNames">List of strings with names of section names</param>
    public override void GetSections(out List<string> alSectionNames)
    { alSectionNames = new List<string>();
      foreach (string sLine in asLines)
      {
        // "[]" is skipped, and duplicate headers give duplicate names.
        if (sLine.Length > 2 && sLine[0] == '[' && sLine[sLine.Length - 1] == ']')
          alSectionNames.Add(sLine.Substring(1, sLine.Length - 2));
      }
    }


    /// <summary>
    /// Get list of all property names of the actual section.
    /// </summary>
    /// <param name="alProperty">List of strings with names of properties</param>
    public override void GetKeys(out List<string> alProperty)
    { bool bSectionFound = false;
      int iPos;

      alProperty = new List<string>();
      foreach (string sLine in asLines)
      {
        // Lines shorter than two characters are skipped, so a lone "=" yields no key.
        if (sLine.Length < 2)
          continue;
        if (!bSectionFound)
        {
          if (sLine.Length > 2 && sLine == "[" + sLastSection + "]")
            bSectionFound = true;
        }
        else
        {
          if (sLine.Length > 2 && sLine[0] == '[' && sLine[sLine.Length - 1] == ']')
            return;
          iPos = sLine.IndexOf('=');
          if (iPos >= 0)
            alProperty.Add(sLine.Substring(0, iPos).Trim());
        }
      }
    }

    /// <summary>
    /// Write an unsigned long to the ini file.
    /// </summary>
    /// <param name="sProp">String for the property name</param>
    /// <param name="ulVal">UInt32 for the property value</param>
    public override void SetUInt(string sProp, UInt32 ulVal)
    {
      SetString(sProp, ulVal.ToString());
    }

    /// <summary>
    /// Write a string to the ini file.
    /// </summary>
    /// <param name="sProp">String for the property name</param>
    /// <param name="sVal">String for the property value</param>
    public override void AddEntry(string sProp, string sVal)
    { sContent = sContent + sProp + "=" + sVal + "\n";
    }

    /// <summary>
    /// Returns flag that indicates whether this instance can be used.
    /// </summary>
    /// <returns>Always true</returns>
    public override bool IsReady()
    {
      return true;
    }

    /// <summary>
    /// Read an unsigned long from ini file.
    /// </summary>
    /// <param name="sProp">The name of the property</param>
    /// <returns>The UInt32 value of the property, 0 if it cannot be read</returns>
    public override UInt32 GetUInt(string sProp)
    { try
      { return Convert.ToUInt32(GetString(sProp));
      }
      catch (Exception)
      { return 0;
      }
    }

    /// <summary>
    /// Read an unsigned long from ini file.
    /// </summary>
    /// <param name="sProp">The name of the property</param>
    /// <param name="ulDefaultVal">Value that is returned if the property cannot be read</param>
    /// <returns>The UInt32 value of the property</returns>
    public override UInt32 GetUInt(string sProp, UInt32 ulDefaultVal)
    { try
      { return Convert.ToUInt32(GetString(sProp, ulDefaultVal.ToString()));
      }
      catch (Exception)
      { return ulDefaultVal;
      }
    }

    /// <summary>
    /// Get the property of the actual section.
    /// </summary>
    /// <param name="sProp">String with the property name</param>
    /// <returns>string with the associated property, empty if not found</returns>
    public override string GetValue(string sProp)
    {
      return GetString(sProp, "");
    }

    /// <summary>
    /// Get the property of the actual section.
    /// </summary>
    /// <param name="sProp">String with the property name</param>
    /// <param name="sDefaultVal">Value that is returned if the property is not found</param>
    /// <returns>string with the associated property of the actual section</returns>
    public override string GetValue(string sProp, string sDefaultVal)
    { bool bSectionFound = false;
      int iPos;

      foreach (string sLine in asLines)
      {
        if (!bSectionFound)
        {
          if (sLine.Length > 2 && sLine == "[" + sLastSection + "]")
            bSectionFound = true;
          continue;
        }
        // The next header ends the actual section.
        if (sLine.Length > 2 && sLine[0] == '[' && sLine[sLine.Length - 1] == ']')
          return sDefaultVal;
        iPos = sLine.IndexOf('=');
        // The name is trimmed and compared case-sensitively, and the first match wins. The value
        // is everything after the first '=', so "a = b=c" gives "b=c".
        if (iPos >= 0 && sLine.Substring(0, iPos).Trim() == sProp)
          return sLine.Substring(iPos + 1).Trim();
      }
      return sDefaultVal;
    }

    /// <summary>
    /// Read a hex string property as byte array.
    /// </summary>
    /// <param name="sProp">The name of the property</param>
    /// <param name="uiSize">Not used</param>
    /// <returns>Bytes of the hex string</returns>
    public override byte[] GetBytes(string sProp, uint uiSize)
    { string sValue = GetString(sProp);
      // Two hex characters per byte: "0AFF" gives two bytes, and an empty value gives an empty
      // array.
      byte[] abValue = new byte[sValue.Length / 2];
      int i;
      int iByte;

      for (i = 0; i < sValue.Length; i += 2)
      {
        // With an odd length the last character has no partner, so "0A1" throws instead of
        // dropping it.
        iByte = i + 1 < sValue.Length ? base.ParseHex(sValue.Substring(i, 2)) : -1;
        if (iByte < 0)
        {
          ResourceManager rm = ResourceProvider.GetResourceManager();
          throw new Exception(string.Format(rm.GetString(ResourceId.InvalidHexValue.ToString(), CultureProvider.GetCulture()), sProp, sValue));
        }
        abValue[i / 2] = (byte)iByte;
      }
      return abValue;
    }


    /// <summary>
    /// Set the app name for the next operations. App name should be used without file extension.
    /// </summary>
    /// <param name="sAppName">Name of application, global configuration if empty</param>
    public override void SetAppName(string sAppName)
    { sLastSection = sAppName;
      // An empty name selects sTeldevelCmIniSection. A null name throws.
      if (sAppName.Length == 0)
        sLastSection = sTeldevelCmIniSection;
      if (!htProperties.ContainsKey(sLastSection))
        alSections.Add(sLastSection);
    }

    /// <summary>
    /// Returns the lines of the actual section joined together.
    /// </summary>
    /// <param name="cSeparator">Not used</param>
    /// <returns>Content of the actual section</returns>
    public override string GetSectionText(char cSeparator)
    { string sResult = "";
      bool bSectionFound = false;

      foreach (string sLine in asLines)
      {
        if (!bSectionFound)
        {
          if (sLine.Length > 2 && sLine == "[" + sLastSection + "]")
            bSectionFound = true;
          continue;
        }
        if (sLine.Length > 2 && sLine[0] == '[' && sLine[sLine.Length - 1] == ']')
          return sResult;
        // Lines are joined with no separator, so "a=1" and "b=2" give "a=1b=2".
        sResult += sLine;
      }
      return sResult;
    }

    /// <summary>
    /// Checks whether the actual section holds the given property.
    /// </summary>
    /// <param name="sProp">String with the property name</param>
    /// <returns>True if the property is found</returns>
    public override bool HasKey(string sProp)
    { bool bSectionFound = false;
      int iPos;

      foreach (string sLine in asLines)
      {
        if (!bSectionFound)
        {
          if (sLine.Length > 2 && sLine == "[" + sLastSection + "]")
            bSectionFound = true;
          continue;
        }
        if (sLine.Length > 2 && sLine[0] == '[' && sLine[sLine.Length - 1] == ']')
          return false;
        iPos = sLine.IndexOf('=');
        // Same matching as GetValue: trimmed, case-sensitive names within the actual section only.
        if (iPos >= 0 && sLine.Substring(0, iPos).Trim() == sProp)
          return true;
      }
      return false;
    }

    /// <summary>
    /// Appends a section header of the actual section followed by the given text.
    /// </summary>
    /// <param name="sText">Text of the section</param>
    /// <param name="cSeparator">Not used</param>
    private void AppendSection(string sText, char cSeparator)
    {
      BeforeAppend();
      // The header starts a new line only if sContent already ends with '\n', as it does after
      // AddEntry or SetLines.
      sContent = sContent + "[" + sLastSection + "]\n" + sText;
    }

    private void BeforeAppend()
    {
    }

  } // class IniDocument


}
