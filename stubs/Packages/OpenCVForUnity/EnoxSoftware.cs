// Stand-in for Enox Software's "vrModeForOpenCVWithMovie360" asset (a companion of OpenCVForUnity): the scripts
// only import its namespace (MetadataInspector), so it is declared empty.
namespace EnoxSoftware.vrModeForOpenCVWithMovie360 { }
