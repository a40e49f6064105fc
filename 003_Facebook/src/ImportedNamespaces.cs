// Namespaces the scripts import with `using` while using nothing from them; declared empty so those lines compile.
namespace Zenlevanapp { }
namespace ZenlevanApp.Shared { }
namespace Zenlevanmobileapp { }
namespace ZenlevanShared { }
namespace Igor { }
namespace Error { }
namespace safestore { }
namespace Helpers { }
namespace trip_loadlevel { }
namespace trip_XLS { }
namespace checkinet { }
namespace ImageMethods { }
namespace QuaneraMemoryManager { }
namespace AssemblyCSharp { }
