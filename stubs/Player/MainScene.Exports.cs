// The exports' part of the main scene: the Export button opens the export window, shows its status and starts the
// headset poll; the window's buttons run the exports (the project folder and CSV ones wait for a saved project), as
// does the File menu's export entry; the export toggles start in their scene states and save themselves through
// GlobalConfig; the ADB dialog (close, browse for adb.exe, its web page) shares its path field with the settings; the
// CSV form has its own name and description fields (not the item's), icon options, a CSV to merge into and an import.
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static partial class MainScene
{
    static partial void Exports(SceneBuilder scene)
    {
        var projects = scene.Get<ProjectManager>();
        var config = scene.Get<GlobalConfig>();
        var adb = scene.Get<ADBManager>();
        var csv = scene.Get<CsvManager>();
        var panel = scene.Get<GrayOutButtons>();

        var window = scene.Add("UI/exportScreen");
        scene.Get<ExportButton>().GetComponent<Button>().onClick.AddListener(() =>
            { window.SetActive(true); panel.HandleExportScreen(); adb.SetExportWindowOpen(true); });
        OnClick(scene, "UI/exportScreen/Close", () => { adb.SetExportWindowOpen(false); window.SetActive(false); });
        OnClick(scene, "UI/exportToProjectButton", projects.ExportToProjectFolder);
        OnClick(scene, "UI/exportToDropbox", projects.ExportToDropboxOrSaveProject);
        OnClick(scene, "UI/vrExportButton", projects.ExportToQuestOrSaveProject);
        OnClick(scene, "UI/exportScreen/exportToPCButton", projects.ExportProjectToPC);
        OnClick(scene, "UI/exportCsvButton", csv.ExportCsv);
        OnClick(scene, "UI/appendCsvButton", csv.setExistingCSVFileToAppend);
        OnClick(scene, "UI/importCsvButton", csv.ImportCSV);
        // The File menu's export entry closes the menu.
        var fileMenu = scene.Get<ExpandableMenu>();
        scene.Get<ExportButton>().exportButtonFileMenu = OnClick(scene, "UI/fileMenuPanel/exportButtonFileMenu", () =>
            { projects.ExportOrSaveProject(); fileMenu.fileMenuPanel.SetActive(false); fileMenu.SetIsFileMenuOpenFalse(); }).GetComponent<Button>();

        foreach (var (name, on, save) in new (string, bool, UnityAction<bool>)[] {
            ("zipToggle", false, config.setIncludeZipFiles), ("renameToggle", true, config.setRenameImagePref),
            ("hidePrefixToggle", true, config.setHidePrefixPref), ("trimOriginalPrefixToggle", false, config.setTrimOriginalPrefix),
            ("deletionToggle", false, config.setDelPrevExports), ("openFolderToggle", true, config.setOpenFolderToggle),
            ("dropboxZipToggle", false, config.setExportZipOnlyForDropbox), ("sendGalleryToggle", false, config.setOpenSendGalleryDialogue) })
        {
            var toggle = scene.Add("UI/" + name, typeof(Toggle)).GetComponent<Toggle>();
            toggle.isOn = on;
            toggle.onValueChanged.AddListener(save);
        }

        var dialog = scene.Add("UI/adbDialogue");
        OnClick(scene, "UI/adbDialogue/Close", adb.CloseADBDialogue);
        OnClick(scene, "UI/adbDialogue/browseButton", adb.OpenAdbSearchField);
        OnClick(scene, "UI/adbDialogue/adbWebsiteButton", scene.Get<ExternalProgramLauncher>().OpenADBWebsiteBrowser);
        config.adbInputPath = adb.pathInputField = scene.Add("UI/adbDialogue/adbInputPath", typeof(TMP_InputField)).GetComponent<TMP_InputField>();
        dialog.SetActive(false);

        csv.nameInputField = scene.Add("UI/galleryNameInputField", typeof(TMP_InputField)).GetComponent<TMP_InputField>();
        csv.descriptionInputField = scene.Add("UI/galleryDescriptionInputField", typeof(TMP_InputField)).GetComponent<TMP_InputField>();
        foreach (var icon in new[] { "icon1Dropdown", "icon2Dropdown", "icon3Dropdown" })
            scene.Add("UI/" + icon, typeof(TMP_Dropdown)).GetComponent<TMP_Dropdown>().AddOptions(new[] { "None", "2D", "3D", "VR180", "VR360" }.ToList());
    }
}
