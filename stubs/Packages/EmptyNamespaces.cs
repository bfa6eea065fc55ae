// Stand-ins for namespaces of packages that are not here and that the scripts only import: the files
// below name no type, extension method or member of them, so each is an empty namespace declaration.
//   SFB, SimpleFileBrowser (file dialog packs; the dialogs come from Crosstales.FB) — ThumbnailButtons
//   SRF — ThumbnailButtons, ImageDrariTec.ShowInExplorer
//   ExifLibrary — ImageDrariTec, .SaveMetadata, .Types, .DateString, MetadataInspector.JpegDateTime, .ReadMetadata
//   (EnoxSoftware.vrModeForOpenCVWithMovie360, imported by MetadataInspector, is declared with the OpenCVForUnity stand-in.)
//   Extensions — ImageDrariTec.CaptureTimeText
//   System.Windows.Forms — ImageDrariTec.ShowInExplorer (the build does not reference the Windows Forms library)

namespace SFB { }
namespace SimpleFileBrowser { }
namespace SRF { }
namespace ExifLibrary { }
namespace Extensions { }
namespace System.Windows.Forms { }
