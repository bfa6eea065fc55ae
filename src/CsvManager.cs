/*
 * Moves one gallery item record between the TMP input fields and dropdowns and a CSV file named
 * after the project, kept in a folder of the same name beside the project file. ExportCsv writes a
 * title line and a data type line from YadeCommon, then the fields as one record. If an existing
 * CSV is chosen to append to, its first two lines are kept, the new record goes after them, and
 * its other lines follow. ImportCSV reads the same path, parses it with a quote-aware parser and
 * skips the header lines. It then fills the fields from the first data record.
 * makeAllTextFieldsIntoOneCSVString and ImportCSV use the same column indexes, so a change to one
 * must be made in the other.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine;
using System;
using Crosstales.FB;

public class CsvManager : MonoBehaviour
{
    /// <summary>
    /// Item metadata fields. Each is written to, and read back from, a fixed CSV column: 0 to 8
    /// here, the icon dropdowns at 9 to 11 and shortTitle at 42.
    /// </summary>
    public TMP_InputField nameInputField;
    public TMP_InputField authorInputField;
    public TMP_InputField descriptionInputField;
    public TMP_InputField languageInputField;
    public TMP_InputField minimumAgeInputField;
    public TMP_InputField passwordInputField;
    public TMP_InputField hashtagsInputField;
    public TMP_InputField shortTitleInputField;
    public TMP_InputField dateInputField; // date. 2019-08-15
    public TMP_InputField timeInputField;
    public TMP_Dropdown icon1Dropdown;
    public TMP_Dropdown icon2Dropdown;
    public TMP_Dropdown icon3Dropdown;

    /// <summary>
    /// Gallery, thumbnail and file data fields, mapped to columns 12 to 26, 33 to 35 and 37 to 39
    /// in both export and import.
    /// </summary>
    public TMP_InputField mainGalleryURLInputField;
    public TMP_InputField mainGalleryMirror1URLInputField;
    public TMP_InputField mainGalleryMirror2URLInputField;
    public TMP_InputField highGalleryURLInputField;
    public TMP_InputField highGalleryMirror1URLInputField;
    public TMP_InputField highGalleryMirror2URLInputField;
    public TMP_InputField thumb1URLInputField;
    public TMP_InputField thumb1Mirror1URLInputField;
    public TMP_InputField thumb1Mirror2URLInputField;
    public TMP_InputField thumb2URLInputField;
    public TMP_InputField thumb2Mirror1URLInputField;
    public TMP_InputField thumb2Mirror2URLInputField;
    public TMP_InputField thumb3URLInputField;
    public TMP_InputField thumb3Mirror1URLInputField;
    public TMP_InputField thumb3Mirror2URLInputField;
    public TMP_InputField thumb16_9URLInputField;
    public TMP_InputField thumb16_9Mirror1URLInputField;
    public TMP_InputField thumb16_9Mirror2URLInputField;
    public TMP_InputField md5HashInputField;
    public TMP_InputField fileSizeInputField;
    public TMP_InputField numberOfImagesInputField;
    public TMP_InputField stringShortTitleInputField;
    /// <summary>
    /// Extension filter passed to the file dialog in setExistingCSVFileToAppend.
    /// </summary>
    private const string CsvExtension = "csv";

    /// <summary>
    /// Its projectFileNameAndPath decides both the export folder and the import path; export and
    /// import stop with a log message while it is empty.
    /// </summary>
    public ProjectManager projectManager;
    /// <summary>
    /// Path of an existing CSV to merge into the export. ExportCsv only uses it when it names a
    /// file that exists; otherwise a fresh file with headers is written.
    /// </summary>
    public TMP_InputField inputFieldAppendCSV;

    /// <summary>
    /// 43 is the highest column index read on import (42) plus one. IsColumnDataTypeLine also uses
    /// it as column index 43, so a data type line needs at least 44 columns to be recognised.
    /// </summary>
    private const int MinimumImportedColumnCount = 43;
    /// <summary>
    /// Every exported line, the header lines and the record, has exactly this many columns; export
    /// fills unused columns with empty values.
    /// </summary>
    private const int MaxCsvColumnCount = 53;

    /// <summary>
    /// Puts the path picked in a single-file dialog, filtered to .csv, into inputFieldAppendCSV for
    /// the next ExportCsv call.
    /// </summary>
    public void setExistingCSVFileToAppend()
    {
        inputFieldAppendCSV.text = FileBrowser.Instance.OpenSingleFile("Open file", "", "", CsvExtension);
    }


    /// <summary>
    /// Without a saved project there is no folder to write into, so the method only logs and
    /// returns. If the project file is D:\Work\show.proj and its parent comes back as D:\Work, the
    /// CSV is written to D:/Work/show/show.csv.
    /// </summary>
    public void ExportCsv()
    {
        if (string.IsNullOrEmpty(projectManager.projectFileNameAndPath))
        {
            Debug.Log("ExportCsv: save project first as otherwise there is no project folder to export to!");
            return;
        }

        Debug.Log("ExportCsv to project folder: " + projectManager.projectFileNameAndPath);
        string folderName = LongPathDirectory.GetParentDirectory(projectManager.projectFileNameAndPath);
        string fileName = Path.GetFileNameWithoutExtension(projectManager.projectFileNameAndPath);

        folderName = folderName + "/" + fileName;
        // Backslashes are turned into forward slashes so the folder and file path use one
        // separator throughout.
        folderName = folderName.Replace("\\", "/");

        // IF Folder does not exist THEN create it
        if (FileHelper.createFolderIfItDoesNotExist(folderName) == false)
        {
            // Folder was not there, and could not be created either.
            Debug.Log("ExportCsv: was not able to create the folder: " + folderName);
            return;
        }

        string csvFilePath = folderName + "/" + fileName + ".csv";

        try
        {
            string textFieldStringToWriteIntoNewFile = string.Empty;
            bool appendToExistingCSV = false;
            // The ?? guards against a null text. A name that does not point to an existing file is
            // silently treated as empty, and a new file is written.
            string appendFilename = (inputFieldAppendCSV.text ?? string.Empty).Trim();
            if (string.IsNullOrEmpty(appendFilename) == false && FileHelper.Exists(appendFilename))
            {
                appendToExistingCSV = true;
            }

            // column titles and types only when no existing csv is appended to, as else
            // they would be duplicated in the core of the new file.
            if (!appendToExistingCSV)
            {
                // Passed by ref because the method appends two header lines, each ending in a
                // newline, to the string.
                addColumnTitlesToCSVString(ref textFieldStringToWriteIntoNewFile);
            }

            // The record gets its own trailing newline, because WriteLineWithCommas does not add
            // one.
            textFieldStringToWriteIntoNewFile = textFieldStringToWriteIntoNewFile + makeAllTextFieldsIntoOneCSVString() + "\n";

            if (appendToExistingCSV == false) // New file should be written (no existing csv exists to append to)
            {
                // Paths of 260 characters or more, the classic Windows MAX_PATH, get the \\?\
                // extended-length prefix unless they already have it. The same check is repeated
                // for each path opened below.
                if (csvFilePath.Length >= 260 && csvFilePath.StartsWith(@"\\?\") == false)
                {
                    int originalLength = csvFilePath.Length;
                    csvFilePath = @"\\?\" + csvFilePath;
                    Debug.Log("ExportCsv. Changed fileName due to length (" + originalLength + "): " + csvFilePath);
                }
                try
                {
                    // FileMode.Create truncates an existing file, so a new export replaces any
                    // earlier CSV at this path.
                    using (FileStream f = FileHelper.Open(csvFilePath, FileMode.Create, FileAccess.Write, FileShare.ReadWrite))
                    using (StreamWriter w = new StreamWriter(f))
        {
                    w.Write(textFieldStringToWriteIntoNewFile);
                    }
                }
                catch (Exception e)
                {
                    Debug.Log("ExportCsv. Exception for " + csvFilePath + " " + e.Message);
                }
            }
            else
            {
                string appendFileNameAndPath = appendFilename;

                if (appendFileNameAndPath.Length >= 260 && appendFileNameAndPath.StartsWith(@"\\?\") == false)
                {
                    int originalLength = appendFileNameAndPath.Length;
                    appendFileNameAndPath = @"\\?\" + appendFileNameAndPath;
                    Debug.Log("ExportCsv. Changed appendFilename due to length (" + originalLength + "): " + appendFileNameAndPath);
                }

                string[] lines = null;
                try
                {
                    using (FileStream f = FileHelper.Open(appendFileNameAndPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    using (StreamReader r = new StreamReader(f))
                {
                        // Splits only on "\n". With CRLF files each line keeps its "\r", which is
                        // carried into the output unchanged.
                        lines = r.ReadToEnd().Split(new string[] { "\n" }, StringSplitOptions.None);
                }
                }
                catch (Exception readException)
                {
                    Debug.Log("ExportCsv. Error reading file " + appendFileNameAndPath + " : " + readException.Message);
                    return;
                }
                // A file with no newline at all gives a single element and is refused. A file of
                // "a\n" gives two ("a" and an empty line), so it passes.
                if (lines.Length < 2)
                {
                    Debug.Log("ExportCsv. The existing CSV file to append does not contain header lines: " + appendFileNameAndPath);
                    return;
                }
                string[] headerLines = lines.Take(2).ToArray();      // first two lines
                // The two kept header lines are rejoined and end with a newline, so the new record
                // begins on its own line.
                string headerText = string.Join("\n", headerLines) + "\n";

                string appendedCSV = headerText + textFieldStringToWriteIntoNewFile;

                // The new record is placed before the existing data rows. If the original file
                // ended with "\n", its last split element is empty and the join restores that
                // trailing newline.
                appendedCSV += string.Join("\n", lines.Skip(2));     // the rest

                // The merged text is written to the project's CSV path, not back to the chosen
                // file. The chosen file was fully read and closed above, so both may name the same
                // file.
                string writePath = csvFilePath;
                if (writePath.Length >= 260 && writePath.StartsWith(@"\\?\") == false)
                {
                    int originalLength = writePath.Length;
                    writePath = @"\\?\" + writePath;
                    Debug.Log("ExportCsv. Changed fileName due to length (" + originalLength + "): " + writePath);
                }

                try
                {
                    using (FileStream f = FileHelper.Open(writePath, FileMode.Create, FileAccess.Write, FileShare.ReadWrite))
                    using (StreamWriter w = new StreamWriter(f))
        {
                    w.Write(appendedCSV);
                }
                }
                catch (Exception writeException)
                {
                    Debug.Log("ExportCsv. Error writing file " + writePath + " : " + writeException.Message);
                }
            }
        }
        catch (IOException e)
        {
            Debug.Log("ExportCsv. IOException for " + csvFilePath + " " + e.Message);
        }
        catch (UnauthorizedAccessException e)
        {
            Debug.Log("ExportCsv. UnauthorizedAccessException for " + csvFilePath + " " + e.Message);
        }
        catch (Exception e)
        {
            Debug.Log("ExportCsv. Exception for " + csvFilePath + " " + e.Message);
        }
    }
    
    /// <summary>
    /// Looks up a title and a data type for each of the 53 column indexes in YadeCommon. A missing
    /// entry logs a warning and becomes "Unknown", so both lines always keep the full column count.
    /// </summary>
    private void addColumnTitlesToCSVString(ref string stringToAppendTo)
    {
        string[] singleLineOfItemData = new string[MaxCsvColumnCount];
        string[] singleLineOfDatatypeData = new string[MaxCsvColumnCount];

        for (int columnIndex = 0; columnIndex < MaxCsvColumnCount; columnIndex++)
        {
            if (YadeCommon.ColumnTitles.TryGetValue(columnIndex, out singleLineOfItemData[columnIndex]) == false)
            {
                Debug.LogWarning("CSV column index " + columnIndex + " does not have a title.");
                singleLineOfItemData[columnIndex] = "Unknown";
            }

            if (YadeCommon.ColumnDataTypes.TryGetValue(columnIndex, out singleLineOfDatatypeData[columnIndex]) == false)
            {
                Debug.LogWarning("CSV column index " + columnIndex + " does not have a data type.");
                singleLineOfDatatypeData[columnIndex] = "Unknown";
            }
        }

        stringToAppendTo = stringToAppendTo + WriteLineWithCommas(singleLineOfItemData) + "\n";
        stringToAppendTo = stringToAppendTo + WriteLineWithCommas(singleLineOfDatatypeData) + "\n";
    }
    
    /// <summary>
    /// Indexes that are not assigned, 27 to 32, 36, 40, 41 and 43 to 52, stay null, and
    /// ConvertStringWithCommasToQuotedString writes them as empty fields. For example, ",,,"
    /// appears between the thumb3 mirror and the md5 value.
    /// </summary>
    private string makeAllTextFieldsIntoOneCSVString()
    {
        string[] singleLineOfItemData = new string[MaxCsvColumnCount];
        singleLineOfItemData[0] = nameInputField.text;
        singleLineOfItemData[1] = authorInputField.text;
        singleLineOfItemData[2] = descriptionInputField.text;
        singleLineOfItemData[3] = languageInputField.text;
        singleLineOfItemData[4] = minimumAgeInputField.text;
        singleLineOfItemData[5] = passwordInputField.text;
        singleLineOfItemData[6] = hashtagsInputField.text;
        singleLineOfItemData[7] = dateInputField.text;
        singleLineOfItemData[8] = timeInputField.text;
        // Writes the visible text of the selected option, not its index;
        // SetDropDownOptionInTmpDropdown looks the text up again on import.
        singleLineOfItemData[9] = icon1Dropdown.options[icon1Dropdown.value].text;
        singleLineOfItemData[10] = icon2Dropdown.options[icon2Dropdown.value].text;
        singleLineOfItemData[11] = icon3Dropdown.options[icon3Dropdown.value].text;
        singleLineOfItemData[12] = mainGalleryURLInputField.text;
        singleLineOfItemData[13] = mainGalleryMirror1URLInputField.text;
        singleLineOfItemData[14] = mainGalleryMirror2URLInputField.text;
        singleLineOfItemData[15] = highGalleryURLInputField.text;
        singleLineOfItemData[16] = highGalleryMirror1URLInputField.text;
        singleLineOfItemData[17] = highGalleryMirror2URLInputField.text;
        singleLineOfItemData[18] = thumb1URLInputField.text;
        singleLineOfItemData[19] = thumb1Mirror1URLInputField.text;
        singleLineOfItemData[20] = thumb1Mirror2URLInputField.text;
        singleLineOfItemData[21] = thumb2URLInputField.text;
        singleLineOfItemData[22] = thumb2Mirror1URLInputField.text;
        singleLineOfItemData[23] = thumb2Mirror2URLInputField.text;
        singleLineOfItemData[24] = thumb3URLInputField.text;
        singleLineOfItemData[25] = thumb3Mirror1URLInputField.text;
        singleLineOfItemData[26] = thumb3Mirror2URLInputField.text;
        singleLineOfItemData[33] = md5HashInputField.text;
        singleLineOfItemData[34] = fileSizeInputField.text;
        singleLineOfItemData[35] = numberOfImagesInputField.text;
        singleLineOfItemData[37] = thumb16_9URLInputField.text;
        singleLineOfItemData[38] = thumb16_9Mirror1URLInputField.text;
        singleLineOfItemData[39] = thumb16_9Mirror2URLInputField.text;
        singleLineOfItemData[42] = shortTitleInputField.text;
        return WriteLineWithCommas(singleLineOfItemData);
    }

    /// <summary>
    /// Imports only the first data record after the headers; any further records in the file are
    /// ignored.
    /// </summary>
    public void ImportCSV()
    {
        Debug.Log("ImportCSV from project folder");

        if (string.IsNullOrWhiteSpace(projectManager.projectFileNameAndPath))
        {
            Debug.LogWarning("ImportCSV: save or open a project before importing its CSV data.");
            return;
        }

        string projectFolderPath = LongPathDirectory.GetParentDirectory(projectManager.projectFileNameAndPath);
        string fileName = Path.GetFileNameWithoutExtension(projectManager.projectFileNameAndPath);
        // Builds the same path ExportCsv writes to: the project folder, a subfolder named after
        // the project file, then <name>.csv.
        string csvFilePath = (projectFolderPath + "/" + fileName).Replace("\\", "/") + "/" + fileName + ".csv";
        string readInputString = string.Empty;

        if (csvFilePath.Length >= 260 && csvFilePath.StartsWith(@"\\?\") == false)
        {
            int originalLength = csvFilePath.Length;
            csvFilePath = @"\\?\" + csvFilePath;
            Debug.Log("ImportCSV. Changed csvFilePath due to length (" + originalLength + "): " + csvFilePath);
        }

        try
        {
            using (FileStream f = FileHelper.Open(csvFilePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (StreamReader r = new StreamReader(f))
        {
                readInputString = r.ReadToEnd();
            }
        }
        catch (Exception importException)
        {
            Debug.Log("ImportCSV. Exception for " + csvFilePath + " " + importException.Message);
            // A missing or unreadable file is only logged, and the fields keep their current
            // values.
            return;
        }

        List<string[]> lineList = ExtractWordsOneCSVLine(readInputString);

        if (lineList.Count == 0)
        {
            // An unclosed quote also ends up here, because the parser returns an empty list in
            // that case.
            Debug.Log("ImportCSV. ERROR!! CSV contains no records.");
            return;
        }

        int lineNumber = FindIndexOfGalleryItemListStart(lineList);
        if (lineNumber < 0)
        {
            Debug.Log("ImportCSV. ERROR!! CSV contains headers but no gallery data record.");
            return;
        }

        string[] activeWordsInLine = lineList[lineNumber];
        // Needs at least 43 columns so that index 42, the highest one read below, exists. A file
        // exported by this class has 53.
        if (activeWordsInLine.Length < MinimumImportedColumnCount)
        {
            Debug.Log("ImportCSV. ERROR!! wordsInLine.Length: " + activeWordsInLine.Length + " < minimumImportedColumnCount " + MinimumImportedColumnCount);
            return;
        }

        // Columns are read at exactly the indexes makeAllTextFieldsIntoOneCSVString writes.
        // Columns it leaves empty are not read back.
        nameInputField.text = MaybeRemoveQuotesFrom(activeWordsInLine[0]);
        authorInputField.text = MaybeRemoveQuotesFrom(activeWordsInLine[1]);
        descriptionInputField.text = MaybeRemoveQuotesFrom(activeWordsInLine[2]);
        languageInputField.text = MaybeRemoveQuotesFrom(activeWordsInLine[3]);
        minimumAgeInputField.text = MaybeRemoveQuotesFrom(activeWordsInLine[4]);
        passwordInputField.text = MaybeRemoveQuotesFrom(activeWordsInLine[5]);
        hashtagsInputField.text = MaybeRemoveQuotesFrom(activeWordsInLine[6]);
        dateInputField.text = MaybeRemoveQuotesFrom(activeWordsInLine[7]);
        timeInputField.text = MaybeRemoveQuotesFrom(activeWordsInLine[8]);
        SetDropDownOptionInTmpDropdown(icon1Dropdown, MaybeRemoveQuotesFrom(activeWordsInLine[9]));
        SetDropDownOptionInTmpDropdown(icon2Dropdown, MaybeRemoveQuotesFrom(activeWordsInLine[10]));
        SetDropDownOptionInTmpDropdown(icon3Dropdown, MaybeRemoveQuotesFrom(activeWordsInLine[11]));
        mainGalleryURLInputField.text = MaybeRemoveQuotesFrom(activeWordsInLine[12]);
        mainGalleryMirror1URLInputField.text = MaybeRemoveQuotesFrom(activeWordsInLine[13]);
        mainGalleryMirror2URLInputField.text = MaybeRemoveQuotesFrom(activeWordsInLine[14]);
        highGalleryURLInputField.text = MaybeRemoveQuotesFrom(activeWordsInLine[15]);
        highGalleryMirror1URLInputField.text = MaybeRemoveQuotesFrom(activeWordsInLine[16]);
        highGalleryMirror2URLInputField.text = MaybeRemoveQuotesFrom(activeWordsInLine[17]);
        thumb1URLInputField.text = MaybeRemoveQuotesFrom(activeWordsInLine[18]);
        thumb1Mirror1URLInputField.text = MaybeRemoveQuotesFrom(activeWordsInLine[19]);
        thumb1Mirror2URLInputField.text = MaybeRemoveQuotesFrom(activeWordsInLine[20]);
        thumb2URLInputField.text = MaybeRemoveQuotesFrom(activeWordsInLine[21]);
        thumb2Mirror1URLInputField.text = MaybeRemoveQuotesFrom(activeWordsInLine[22]);
        thumb2Mirror2URLInputField.text = MaybeRemoveQuotesFrom(activeWordsInLine[23]);
        thumb3URLInputField.text = MaybeRemoveQuotesFrom(activeWordsInLine[24]);
        thumb3Mirror1URLInputField.text = MaybeRemoveQuotesFrom(activeWordsInLine[25]);
        thumb3Mirror2URLInputField.text = MaybeRemoveQuotesFrom(activeWordsInLine[26]);
        md5HashInputField.text = MaybeRemoveQuotesFrom(activeWordsInLine[33]);
        fileSizeInputField.text = MaybeRemoveQuotesFrom(activeWordsInLine[34]);
        numberOfImagesInputField.text = MaybeRemoveQuotesFrom(activeWordsInLine[35]);
        thumb16_9URLInputField.text = MaybeRemoveQuotesFrom(activeWordsInLine[37]);
        thumb16_9Mirror1URLInputField.text = MaybeRemoveQuotesFrom(activeWordsInLine[38]);
        thumb16_9Mirror2URLInputField.text = MaybeRemoveQuotesFrom(activeWordsInLine[39]);
        shortTitleInputField.text = MaybeRemoveQuotesFrom(activeWordsInLine[42]);
    }

    /// <summary>
    /// Matches on exact, case-sensitive option text and takes the first match. If no option
    /// matches, the dropdown keeps its current selection.
    /// </summary>
    private void SetDropDownOptionInTmpDropdown(TMP_Dropdown dropdown, string optionText)
    {
        int optionIndex = dropdown.options.FindIndex(option => option.text == optionText);
        if (optionIndex != -1)
        {
            dropdown.value = optionIndex;
        }
    }
    
    /// <summary>
    /// Quote characters have already been removed by ExtractWordsOneCSVLine; this only turns null
    /// into empty and trims surrounding whitespace.
    /// </summary>
    private string MaybeRemoveQuotesFrom(string inputString)
    {
        string readValue = inputString ?? string.Empty;
        readValue = readValue.Trim();
        return readValue;
    }
    
    /// <summary>
    /// Parses the whole text into records of fields, not a single line. Commas and line breaks
    /// inside double quotes stay part of the field, and a quoted field may span several lines. For
    /// example, a,"b,""c""" followed by CRLF yields the fields a and b,"c".
    /// </summary>
    private List<string[]> ExtractWordsOneCSVLine(string lineInputText)
    {
        List<string[]> lineList = new List<string[]>();
        List<string> lineWordsList = new List<string>();
        StringBuilder currentField = new StringBuilder();
        bool insideQuotedField = false;

        for (int characterIndex = 0; characterIndex < lineInputText.Length; characterIndex++)
        {
            char character = lineInputText[characterIndex];
            if (character == '"')
            {
                // A doubled quote inside a quoted field stands for one literal quote, which is
                // stored; the second quote is skipped.
                if (insideQuotedField && characterIndex + 1 < lineInputText.Length && lineInputText[characterIndex + 1] == '"')
                {
                    currentField.Append('"');
                    characterIndex++;
                }
                else
                {
                    // Any other quote, even one in the middle of a field, switches quoted mode and
                    // is not stored.
                    insideQuotedField = !insideQuotedField;
                }
            }
            else if (character == ',' && !insideQuotedField)
            {
                lineWordsList.Add(currentField.ToString());
                currentField.Clear();
            }
            else if ((character == '\n' || character == '\r') && !insideQuotedField)
            {
                lineWordsList.Add(currentField.ToString());
                currentField.Clear();

                // A record made of a single empty field is a blank line, and it is dropped. The
                // index 0 read is safe because a field was just added.
                if (lineWordsList.Count > 1 || lineWordsList[0].Length > 0)
                {
                    lineList.Add(lineWordsList.ToArray());
                }

                lineWordsList.Clear();

                // CR followed by LF counts as one line break; without skipping the LF, an empty
                // record would follow every CRLF line.
                if (character == '\r' && characterIndex + 1 < lineInputText.Length && lineInputText[characterIndex + 1] == '\n')
                {
                    characterIndex++;
                }
            }
            else
            {
                currentField.Append(character);
            }
        }

        // An unclosed quote means the rest of the text was taken as one field, so every record is
        // discarded rather than returning a partial result.
        if (insideQuotedField)
        {
            Debug.LogWarning("CSV parsing failed because a quoted field was not closed.");
            lineList.Clear();
            return lineList;
        }

        // Flushes the last record when the text does not end with a line break. After a final
        // newline both are empty, so nothing is added twice.
        if (currentField.Length > 0 || lineWordsList.Count > 0)
        {
            lineWordsList.Add(currentField.ToString());
            if (lineWordsList.Count > 1 || lineWordsList[0].Length > 0)
            {
                lineList.Add(lineWordsList.ToArray());
            }
        }
        return lineList;
    }

    /// <summary>
    /// Returns 0 when the first line is not a title line, 1 when only a title line precedes the
    /// data, and 2 when both a title and a data type line do. It returns -1 if no record follows;
    /// for example, a file with just the two header lines gives index 2 with a count of 2.
    /// </summary>
    private static int FindIndexOfGalleryItemListStart(List<string[]> lineList)
    {
        if (lineList == null || lineList.Count == 0)
        {
            return -1;
        }

        int lineIndex = 0;
        // The data type line is only looked for right after a title line; a data type line on its
        // own is taken as data.
        if (IsColumnTitleLine(lineList[lineIndex]))
        {
            lineIndex++;
            if (lineIndex < lineList.Count && IsColumnDataTypeLine(lineList[lineIndex]))
            {
                lineIndex++;
            }
        }

        if (lineIndex >= lineList.Count)
        {
            return -1;
        }
        return lineIndex;
    }

    /// <summary>
    /// Checks columns 0, 1, 2 and 42, so a line needs at least 43 columns to count as titles. The
    /// byte order mark is removed only from column 0, where the file's first character sits.
    /// </summary>
    private static bool IsColumnTitleLine(string[] wordsInLine)
    {
        return isMatchingCSVColumnContent(wordsInLine, 0, YadeCommon.ColumnTitles[0], true)
        && isMatchingCSVColumnContent(wordsInLine, 1, YadeCommon.ColumnTitles[1])
        && isMatchingCSVColumnContent(wordsInLine, 2, YadeCommon.ColumnTitles[2])
        && isMatchingCSVColumnContent(wordsInLine, 42, YadeCommon.ColumnTitles[42]);
    }

    /// <summary>
    /// Checks columns 0, 4 and 43, so a data type line needs at least 44 columns.
    /// </summary>
    private static bool IsColumnDataTypeLine(string[] wordsInLine)
    {
        return isMatchingCSVColumnContent(wordsInLine, 0, YadeCommon.ColumnDataTypes[0], true)
        && isMatchingCSVColumnContent(wordsInLine, 4, YadeCommon.ColumnDataTypes[4])
        && isMatchingCSVColumnContent(wordsInLine, MinimumImportedColumnCount, YadeCommon.ColumnDataTypes[MinimumImportedColumnCount]);
    }

    private static bool isMatchingCSVColumnContent(string[] wordsInLine, int columnContentIndex, string stringToMatchWith, bool removeByteOrderMark = false)
    {
        // A null line or an index past its end counts as no match, so short data rows are never
        // taken for headers.
        if (wordsInLine == null || columnContentIndex < 0 || columnContentIndex >= wordsInLine.Length)
        {
            return false;
        }

        string readValue = wordsInLine[columnContentIndex].Trim();

        if (removeByteOrderMark)
        {
            readValue = readValue.TrimStart('\uFEFF');
        }

        // Headers (and dataTypeNames) are not case sensitive.
        return readValue.Equals(stringToMatchWith, StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// Encodes each field and joins them with commas. No newline is added, so callers append "\n"
    /// themselves.
    /// </summary>
    private string WriteLineWithCommas(string[] lineToWrite)
    {
        string[] linesWithCommasAdded = new string[lineToWrite.Length];

        for (int ia = 0; ia < lineToWrite.Length; ia++)
        {
            linesWithCommasAdded[ia] = ConvertStringWithCommasToQuotedString(lineToWrite[ia]);
        }

        return string.Join(",", linesWithCommasAdded);
    }

    /// <summary>
    /// Fields are trimmed, so leading and trailing spaces are lost on export. A field containing a
    /// comma, quote, CR or LF is wrapped in quotes with inner quotes doubled; for example, say
    /// "hi", ok becomes "say ""hi"", ok", which ExtractWordsOneCSVLine reads back unchanged.
    /// </summary>
    private string ConvertStringWithCommasToQuotedString(string stringToQuote)
    {
        stringToQuote = (stringToQuote ?? string.Empty).Trim();

        if (stringToQuote.IndexOfAny(new Char[]{',','"','\r','\n'}) >= 0)
        {
            return "\"" + stringToQuote.Replace("\"", "\"\"") + "\"";
        } else
        {
            return stringToQuote;
        }
    }
}
