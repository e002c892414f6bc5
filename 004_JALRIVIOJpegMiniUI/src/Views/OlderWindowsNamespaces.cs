// Namespaces that only the usings of the older main windows and their dialogs name.
namespace JALRIVIO.JpegMini.Common.Review { }
namespace JALRIVIO.JPEGMini.Common.Extensions { }
namespace JALRIVIO.JPEGMini.Common.Helpers { }
namespace JALRIVIO.JPEGmini.Common { }
namespace JALRIVIO.JPEGmini.Source.UI { }
namespace JALRIVIO.JPEGmini.SystemDiagnostics { }
namespace JALRIVIO.JPEGmini.BL.PhotoProcessingItems { }
namespace JALRIVIO.JpegMini.UI.ViewModels.Enums { }
namespace JPEGmini.Common { }
namespace JpegMini.Controls { }
