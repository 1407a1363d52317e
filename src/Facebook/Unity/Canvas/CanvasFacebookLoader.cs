/*
 * Supplies the Canvas loader's game object, adding the CanvasFacebookGameObject component if it is
 * absent and giving it a CanvasFacebook instance only when none is set yet.
 */
namespace Facebook.Unity.Canvas
{
    internal class CanvasFacebookLoader : FB.CompiledFacebookLoader
    {
        protected override FacebookGameObject FBGameObject
        {
            get
            {
                var component = ComponentFactory.GetComponent<CanvasFacebookGameObject>(
                    ComponentFactory.IfNotExist.AddNew);

                if (component.Facebook== null)
                {
                    component.Facebook = new CanvasFacebook();
                }

                return component;
            }
        }
    }
}
