// Namespaces that the game's files import and that hold none of their types here: each gets an
// empty marker so that the imports resolve.
namespace Zenletia.Utility { class NamespaceMarker { } }
namespace Zenletia.Serialization { class NamespaceMarker { } }
namespace Zenletia.Net { class NamespaceMarker { } }
namespace Zenletia.Net.Api.Apiset { class NamespaceMarker { } }
namespace Zenletia.Quest.Model { class NamespaceMarker { } }
namespace Zenletia.Battle.Support { class NamespaceMarker { } }
namespace Zenletia.Chat { class NamespaceMarker { } }
namespace Zenletia.Event { class NamespaceMarker { } }
namespace Zenletia.Global { class NamespaceMarker { } }
namespace Zenletia.Outgame { class NamespaceMarker { } }
namespace Zenletia.Web { class NamespaceMarker { } }
namespace Zenletia.WorldMap { class NamespaceMarker { } }
