/*
 * Base object whose Release is an empty virtual hook for subclasses to override.
 */
namespace QuadaNo
{
    public class QuarevikObject : IObject
    {
        public virtual void Release()
        {
        }
    }
}
