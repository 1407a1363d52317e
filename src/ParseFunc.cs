/*
 * Delegate that maps one untyped object to another, with no type constraints.
 */
using UnityEngine;

public delegate object ParseFunc(object res);
