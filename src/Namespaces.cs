// Namespaces that `using` lines name and that hold nothing the scripts use: BagPanel imports
// Ixberex.Extension and Ixberex.Util, PlayerStorageMgr and ResMgr import FenvoVan and
// FenvoVan.ConfigHub. A namespace declared in the compilation, even empty, satisfies a `using`.

namespace Ixberex.Extension
{
}

namespace Ixberex.Util
{
}

namespace FenvoVan.ConfigHub
{
}
