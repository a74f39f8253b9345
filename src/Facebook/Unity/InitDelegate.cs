/*
 * Parameterless void callback signature that carries no result or error data.
 */
namespace Facebook.Unity
{
    public delegate void InitDelegate();
}
