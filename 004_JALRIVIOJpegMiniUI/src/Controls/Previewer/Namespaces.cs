// Namespaces that ImagePresentor.cs imports and that hold no type.
namespace JALRIVIO.JpegMini.UI.Controls.Converters { }
namespace JALRIVIO.JpegMini.UI.Versions.Version4.Helpers { }
