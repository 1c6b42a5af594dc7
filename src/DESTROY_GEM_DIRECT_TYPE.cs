/// <summary>
/// cGem.f_DestroyNew acts only on NEAR, a hit from a neighbouring cell.
/// </summary>
public enum DESTROY_GEM_DIRECT_TYPE
{
	NEAR = 0,
}
