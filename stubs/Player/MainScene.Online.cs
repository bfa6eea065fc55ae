// The online and help part of the main scene: the version check with its text inside the pop-up; the bug report's
// send button, notice, subject options and sounds (blank placeholder clips); the gallery dialogue (GallerySubmitter
// with a SupportEmailChecker of its own, its own send button and notice, and the name, e-mail and author fields that
// GlobalConfig fills); the web page launcher and its buttons, the debug console's manager with the logo and the idle
// detection.
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static partial class MainScene
{
    static partial void Online(SceneBuilder scene)
    {
        scene.Add("Online", typeof(VersionChecker), typeof(ExternalProgramLauncher), typeof(SRDebugManager), typeof(IdleDetection));
        scene.Get<VersionChecker>().versionText = scene.Add("UI/newVersionPopUp/versionText", typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>();
        // The web pages: the download page from the new-version pop-up, the converters' pages from the dual-fisheye
        // screen, the website from the About screen; the logo counts its presses for the debug console.
        var pages = scene.Get<ExternalProgramLauncher>();
        OnClick(scene, "UI/newVersionPopUp/downloadButton", pages.OpenGeneratorDownloadPageInBrowser);
        OnClick(scene, "UI/dualFisheyeScreen/nallicButton", pages.OpenNallicWebsiteInBrowser);
        OnClick(scene, "UI/dualFisheyeScreen/stereoAutoAlignButton", pages.OpenStereoAutoAlignWebsiteBrowser);
        OnClick(scene, "UI/aboutScreen/websiteButton", pages.OpenWebsiteInBrowser);
        OnClick(scene, "UI/logo", scene.Get<SRDebugManager>().pressedLogo);

        var report = scene.Get<Screenshotter>();
        OnlineForm(scene, report.GetComponent<SupportEmailChecker>(), "UI/reportBugScreen", report.sendEmail);
        scene.Add("UI/dropdownSubject", typeof(TMP_Dropdown)).GetComponent<TMP_Dropdown>().AddOptions(new[] { "Bug report", "Feature request", "Other" }.ToList());
        foreach (var sound in new[] { "soundLogSent", "soundDenied" })
        {
            var source = scene.Add("UI/" + sound, typeof(AudioSource)).GetComponent<AudioSource>();
            (source.playOnAwake, source.clip) = (false, Resources.Load<AudioClip>("Sounds/" + sound));
        }

        var gallery = scene.Add("GallerySubmitter", typeof(GallerySubmitter), typeof(SupportEmailChecker));
        var submitter = gallery.GetComponent<GallerySubmitter>();
        var checker = gallery.GetComponent<SupportEmailChecker>();
        checker.isGallerySubmitterEmailChecker = true;
        OnlineForm(scene, checker, "UI/sendGalleryDialogue", submitter.SendEmail);
        var config = scene.Get<GlobalConfig>();
        submitter.senderName = config.sendGalleryNameInputField = OnlineField(scene, "UI/sendGalleryNameInputField");
        submitter.senderEmail = config.sendGalleryEmailInputField = OnlineField(scene, "UI/sendGalleryEmailInputField");
        submitter.galleryAuthor = config.sendGalleryAuthorInputField = OnlineField(scene, "UI/sendGalleryAuthorInputField");
    }

    /// <summary>A form's send button (bound to its handler) and its sent notice, hidden until shown, inside the form.</summary>
    static void OnlineForm(SceneBuilder scene, SupportEmailChecker checker, string form, UnityEngine.Events.UnityAction send)
    {
        checker.emailButton = scene.Add(form + "/emailButton", typeof(Button)).GetComponent<Button>();
        checker.emailButton.onClick.AddListener(send);
        checker.successNotif = scene.Add(form + "/successNotif", typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>();
        checker.successNotif.gameObject.SetActive(false);
    }

    static TMP_InputField OnlineField(SceneBuilder scene, string path) => scene.Add(path, typeof(TMP_InputField)).GetComponent<TMP_InputField>();
}
