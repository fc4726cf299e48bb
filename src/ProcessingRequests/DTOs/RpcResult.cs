namespace LormeDor.Plugins.Front.Dravaren.ProcessingRequests.DTOs
{
    /// <summary>
    /// Wraps a remote call's answer as {"result": value}.
    /// </summary>
    public class RpcResult<T>
    {
        public RpcResult(T result)
        {
            this.result = result;
        }

        public T result { get; }
    }
}
