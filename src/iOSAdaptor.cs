/*
 * Adds nothing to DefaultAdaptor, so iOS uses the default lifecycle behavior.
 */
using UnityEngine;

public class iOSAdaptor : DefaultAdaptor
{
}
