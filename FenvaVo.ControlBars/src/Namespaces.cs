// A namespace the part's files import (using directives) but take nothing from; it is declared
// empty for the directives to resolve.
namespace FenvaVo.Shared.LicManager { }
