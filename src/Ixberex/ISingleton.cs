namespace Ixberex
{
    public interface ISingleton
    {
        /// <summary>
        /// Called once the instance has become the singleton.
        /// </summary>
        void OnSingletonInit();
    }
}
