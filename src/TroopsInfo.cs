/*
 * Holds the march data shown by a march view and copies its march and owner IDs into serialized
 * fields. Setting null, as Dispose does, resets both IDs to 0 rather than -1.
 */
using UnityEngine;
using DB;

public class TroopsInfo : MonoBehaviour {
	public MarchViewControler troopsView;
	[SerializeField]
	public long marchIdShowed = -1;
	[SerializeField]
	public long ownerIdShowed = -1;
	
	private MarchData _marchData;
	
	public MarchData marchData {
		get{
			return _marchData;
		}
		set{
			_marchData = value;
			if (_marchData != null) {
				marchIdShowed = _marchData.marchId;
				ownerIdShowed = _marchData.ownerUid;
			}else{
				marchIdShowed = 0;
				ownerIdShowed = 0;
			}
		}
	}
	
	public void Dispose ()
	{
		marchData = null;
	}
}
