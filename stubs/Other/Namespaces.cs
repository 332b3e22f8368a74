// Stands in for the SmartLocalization, GameDataEditor and UnityEngine.SocialPlatforms namespaces, which src/ names only in using-directives.
namespace SmartLocalization { internal static class Placeholder { } }
namespace GameDataEditor { internal static class Placeholder { } }
namespace UnityEngine.SocialPlatforms { internal static class Placeholder { } }
