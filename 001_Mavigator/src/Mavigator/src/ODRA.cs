// ExtensionalNavigationForm names this namespace (using ODRA;) but uses nothing from it.
namespace ODRA
{
}
