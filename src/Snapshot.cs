// GloryCallbackActivityPayload.cs names the namespace Snapshot in a using directive, but uses no
// type from it; declaring it lets that directive compile.
namespace Snapshot
{
}
