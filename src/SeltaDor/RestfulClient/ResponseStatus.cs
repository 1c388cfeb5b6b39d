namespace SeltaDor.RestfulClient
{
    /// <summary>
    /// The reply's code as the client reads it: 0 on success.
    /// </summary>
    public enum ResponseStatus
    {
        SUCCESS = 0,
        FAIL = 1,
        HTTP_INVALID_TOKEN = 401
    }
}
