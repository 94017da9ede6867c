// Namespaces that the grid's files import (using directives) but take nothing from: the grid
// calls no member of them, so they are declared empty for the directives to resolve.
namespace FenvaVo.Shared.TreeList { }
namespace FenvaVo.Shared.UndoFramework { }
namespace FenvaVo.Shared.FeedbackFramework { }
namespace FenvaVo.Shared.Extensions { }
namespace FenvaVo.Shared.Listbox { }
namespace FenvaVo.Shared.LicManager { }
namespace FenvaVo.Controls.Shared.UI { }
namespace FenvaVo.Controls.Grid.UI { }
namespace FenvaVo.Controls.Grid.Formatters { }
namespace FenvaVo.Visualization.Style { }
namespace SerializationHelp { }
