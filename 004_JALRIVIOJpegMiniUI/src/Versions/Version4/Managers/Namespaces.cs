// Namespaces that MainManagerUtils.cs imports and that hold no type.
namespace JALRIVIO.JpegMini.UI.Versions.Version4.Models { }
namespace JALRIVIO.JpegMini.UI.Versions.Version4.Utilities.Exceptions { }
namespace JALRIVIO.JpegMini.UI.Versions.Version4.Views.Hover_panel.Trial.TrialExpired { }
namespace JPEGmini.Core.Licensing.Interfaces { }
namespace JpegMini.LicenseReader.Product { }
