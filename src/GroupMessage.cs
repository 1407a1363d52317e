/*
 * Declares a single delegate that receives the sending GroupMember and an untyped data payload.
 */
using CloudKit;
using DG.Tweening;
using IxneLixBiP;
using IxneLixBiP.Events;
using IxneLixExtensions;
using IxneLixMulticast;
using IxneLixMulticast.Models;
using I2.Loc;
using MiniJSON;
using SimpleJSON;

public delegate void OnGroupMemberReceived(GroupMember sender, object data);
