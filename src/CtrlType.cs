/// <summary>
/// Control target kinds: none 0, gameObject 1, spriteRender 2.
/// </summary>
public enum CtrlType
{
	none		= 0,	
	gameObject  = 1,
	spriteRender = 2,

}
