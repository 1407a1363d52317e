/*
 * Internal result contract that adds a callback id string to IResult.
 */
namespace Facebook.Unity
{
    using UnityEngine;
    using Facebook.MiniJSON;

    internal interface IInternalResult : IResult
    {
        string CallbackId { get; }
    }
}
