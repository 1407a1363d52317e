/*
 * Base result contract with error text, parsed dictionary, raw string and cancelled flag; every
 * other result interface here extends it.
 */
namespace Facebook.Unity
{
    using System.Collections.Generic;
    using Facebook.MiniJSON;

    public interface IResult
    {
        string Error { get; }

        IDictionary<string, object> ResultDictionary { get; }

        string RawResult { get; }
        
        bool Cancelled { get; }
    }
}
