// A namespace that the backstage files import (using directive) but take nothing from; it is
// declared empty for the directive to resolve.
namespace FenvaVo.Shared.Serialization { }
