using UnityEngine;

public class TilingCloud : MonoBehaviour 
{
	SpriteRenderer _spriteRenderer;
	Material _materia;
	Vector2 _offset;
	public float mTillingSpeed = 0.02f;
	
	// Use this for initialization
	void Start () 
	{
		_spriteRenderer = GetComponent<SpriteRenderer>();
		// Reading .material gives this renderer its own instance, so scrolling does not touch
		// other sprites.
		_materia = _spriteRenderer.material;
	}
	
	// Update is called once per frame
	void Update ()
	{
		_offset = _materia.mainTextureOffset;
		// Speed is in texture widths per second. At 0.02, one width takes 50 s.
		_offset.x += Time.deltaTime * mTillingSpeed;
		_materia.mainTextureOffset = _offset;
	}
}
