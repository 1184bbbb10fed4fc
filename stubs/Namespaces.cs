// Stand-ins for namespaces that the game imports with `using` but takes nothing from (their
// libraries are not here). A namespace exists only through a type in it, so each holds one empty
// internal class that nothing uses.
namespace KGFUtils { internal static class ImportedNamespace { } }
namespace KGFUtils.Settings { internal static class ImportedNamespace { } }
namespace BestHTTP.JSON { internal static class ImportedNamespace { } }
namespace SimpleJSON { internal static class ImportedNamespace { } }
namespace Miniclip { internal static class ImportedNamespace { } }
namespace TTPPlatform.Android { internal static class ImportedNamespace { } }
namespace TTPCommumication { internal static class ImportedNamespace { } }
namespace TTPHttpResponseV3 { internal static class ImportedNamespace { } }
namespace TTQuery { internal static class ImportedNamespace { } }
namespace DeviceSupportSetting { internal static class ImportedNamespace { } }
namespace NorvaLinExample { internal static class ImportedNamespace { } }
namespace EndlessModeHelperNameSpace { internal static class ImportedNamespace { } }
namespace WuZiLianZhu.WZLZTools { internal static class ImportedNamespace { } }
namespace NorvaLin.CalreRex { internal static class ImportedNamespace { } }
