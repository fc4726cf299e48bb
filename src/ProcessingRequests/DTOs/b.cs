namespace LormeDor.Plugins.Front.Dravaren.ProcessingRequests.DTOs
{
    /// <summary>
    /// Wraps a remote call's answer as {"result": value}.
    /// </summary>
    public class b<T>
    {
        public b(T result)
        {
            this.result = result;
        }

        public T result { get; }
    }
}
