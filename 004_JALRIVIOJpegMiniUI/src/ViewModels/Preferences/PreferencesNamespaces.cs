// Namespaces that only the usings of the preferences files name.
namespace JALRIVIO.JPEGMini.Controllers.Enumerators { }
namespace JALRIVIO.JPEGMini.Windows { }
namespace JALRIVIO.JPEGMini.Resources.Resources { }
namespace JALRIVIO.JpegMini.UI.Properties { }
namespace JALRIVIO.JpegMini.UI.Helpers.General { }
namespace JALRIVIO.JpegMini.LicenseReader { }
