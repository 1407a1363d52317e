/*
 * Object whose online status is updated from a list of longs; it also exposes its GameObject.
 */
using System.Collections.Generic;
using UnityEngine;

public interface IOnlineUpdateable
{
    void UpdateOnlineStatus(List<long> status);

    GameObject gameObject { get; }
}
