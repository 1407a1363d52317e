// Stand-in for the NGUI extensions that files import with `using NGUI_Extensions;` but take no type from.
namespace NGUI_Extensions { }
