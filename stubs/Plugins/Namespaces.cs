// Stand-in for plug-in namespaces the game imports but uses nothing from (LitJson, SimpleJSON, Tapjoy, Unity Ads, BC21Lib, Utils).
namespace LitJson { public static class Placeholder { } }
namespace SimpleJSON { public static class Placeholder { } }
namespace Tapjoy { public static class Placeholder { } }
namespace UnityEngine.Advertisements { public static class Placeholder { } }
namespace BC21Lib { public static class Placeholder { } }
namespace Utils { public static class Placeholder { } }
