/*
 * Runs one breakable spinning ring that knives stick into, which can carry coins and bombs and
 * shatters into physics pieces. SpawnCircle sets health and the spin, restores the pieces through
 * _ResetCircle, places coins and bombs on a holder that turns the other way, then starts the spin.
 * TakeKnife lowers Health on each hit, and at zero or below it runs DelayBreak and then
 * _BreakCircle. _BreakCircle drops every attached object, throws one of two piece sets outward,
 * tells GamePlayCTl, and returns everything to the pool three seconds later through Recycle. The
 * knife, coin, bomb and particle lists hold what must be dropped or recycled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Circle :MonoBehaviour {
	/// <summary>
	/// The material index picked by SetMaterial becomes ID, so the order of this list decides which
	/// rings count as fruit.
	/// </summary>
	[SerializeField] private List<Material> _AllMaterialCircle;
	[SerializeField] private List<MeshRenderer> _AllMeshRender;
	public int ID;
	public int Health = 1;
	[SerializeField] private ParticleSystem _EffectHit;
	[SerializeField] private ParticleSystem _EffectBreak;
	
	[SerializeField] private bool _isBoss; // check boss
	public string NameBoss;
	[System.Serializable]
	private class PartCircle {
		public GameObject part;
		public Vector3 Position;
		public Rigidbody _Rigi;
		public Vector3 _Rotation;
	}
	/// <summary>
	/// The intact pieces. _PartBreak1 and _PartBreak2 are two alternative sets of shatter pieces,
	/// and only one of them is used per break.
	/// </summary>
	[SerializeField] private List<PartCircle> _partCircles;
	[SerializeField] private List<PartCircle> _PartBreak1;
	[SerializeField] private List<PartCircle> _PartBreak2;
	private List<Knife> _AllKnifes = new List<Knife>();
	[SerializeField] private TweenRotation _tweenRotation;
	[SerializeField] private TweenPosition _tweenPosition;
	private bool _IsHaveData;// check start have data
	private List<Coin> _AllCoin = new List<Coin>();
	private List<Bomb> _AllBomb = new List<Bomb>();
	[SerializeField] private List<AnimationCurve> _AnimationCurvesAppleAndBomb;
	[SerializeField] private AudioSource AudioSource; // audiosource   
	[SerializeField] private List<AudioClip> _AllAudioClip;// sound
	[SerializeField] private AudioClip _SoundBreakIFFruit;
	private List<ParticleSystem> _ALlParticle = new List<ParticleSystem>();
	[SerializeField] private Color _color;
	[SerializeField] private TweenScale _tweenScale;
	[SerializeField] private TweenRotation _TweenRotateApple;
	public Vector3 PrePosCircle;
    /// <summary>
    /// Each hit subtracts TruHeath from Health. For example, Health 3 with TruHeath 1 falls to 2,
    /// then 1, then 0, and only that last hit starts the break. Every earlier hit asks GamePlayCTl
    /// for the next knife instead. UseNextTurn true keeps the break from calling NextTurn.
    /// </summary>
    public void TakeKnife(Knife knife, Vector3 Posi, int TruHeath,bool UseNextTurn = false) {  
	   if(knife != null)_AllKnifes.Add(knife);
	    Health -= TruHeath;
	    if (Health <= 0) StartCoroutine(DelayBreak(0.001f,UseNextTurn));
	    else {
		    GamePlayCTl._instance.InstantiateKnife();
	    }

	    // Vector3.zero means no contact point, so no hit particle spawns. A spawned particle is
	    // kept in _ALlParticle so Recycle can return it to the pool.
	    if (Posi != Vector3.zero) {
		    ParticleSystem particleSystem = _EffectHit.Spawn(ObjectPool._instance.transform,Posi);
		    particleSystem.transform.localScale = Vector3.one / 2f;
		    particleSystem.startColor = _color;
		    particleSystem.Play();
		    _ALlParticle.Add(particleSystem);
	    }

	    // The scale tween is rewound and re-enabled so it plays again on every hit.
	    _tweenScale.ResetToBeginning();
	    _tweenScale.enabled = true;

	    GamePlayCTl._instance.HitEffect();

    }

    /// <summary>
    /// The short wait puts the break one frame or more after the hit. In bonus mode at the boss it
    /// first plays the bonus break effect and fires bonus knives.
    /// </summary>
    IEnumerator DelayBreak(float delay = 0.001f,bool UseNextTurn = false) {
	    yield return new WaitForSeconds(delay);
	    if (GamePlayCTl._instance._IsBonus && GamePlayCTl._instance._ComeToBoss) {
		    GamePlayCTl._instance.EffectBreakBonus(transform.position);
		    _AllKnifes.Remove(GamePlayCTl._instance.ShotKnifeBonus());
		    GamePlayCTl._instance.ShotKnifeBonus();
	    }
	    _BreakCircle(UseNextTurn); 
    }
    /// <summary>
    /// Tears the ring down at once, with no break animation. Knives and coins are moved under the
    /// pool root before being recycled so they are not recycled along with this object.
    /// </summary>
    public void ResetCircle() {
	    foreach (Knife k in _AllKnifes) {
		    if (k != null) {
			    k.transform.SetParent(ObjectPool._instance.transform);
			    k.gameObject.Recycle();   
		    }
		    
	    }

	    foreach (Coin c in _AllCoin) {
		    c.transform.SetParent(ObjectPool._instance.transform);
		    c.gameObject.Recycle();
	    }

	    foreach (Bomb b in _AllBomb) {
		    b.Recycle();
	    }

	    this.gameObject.Recycle();
	    _AllKnifes.Clear();
	    _AllCoin.Clear();
	    _AllBomb.Clear();
    }
    // dieu kien hoa qua
    private List<int> IDHoaQua = new List<int>(){6,9,13,14,15,16,17,18,20,21};
    /// <summary>
    /// True when the material index in ID is in IDHoaQua. It selects the fruit break sound.
    /// </summary>
    public bool CheckIDIfFruit => IDHoaQua.Contains(ID);

    /// <summary>
    /// The order of steps matters here. Attached objects are released first, then the ring is
    /// removed from GamePlayCTl's tracking, then the intact pieces are hidden and the shatter
    /// pieces take their place.
    /// </summary>
    void _BreakCircle(bool UseNextTurn = false) {
	    foreach (Knife knife in _AllKnifes) {
		    if (knife != null) {
			    knife.Down();
		    }
	    }

	    // Break sounds play only when the Sound setting is 1.
	    if (Func.instance.Sound == 1) {
		    if (IDHoaQua.Contains(ID)) {
			    AudioSource.PlayOneShot(_SoundBreakIFFruit);
		    }
		    else {
			    AudioSource.PlayOneShot(_AllAudioClip[0]);
		    }
	    }

	    if (_EffectBreak != null) {
		    _EffectBreak.Play();
	    }
	    
	    GamePlayCTl._instance.PlaySoundKhen();
	    GamePlayCTl._instance.RemoveCircle(this);
	    
	    foreach (PartCircle p in _partCircles) {
		    p._Rigi.gameObject.SetActive(false);
	    }

	    // The integer Random.Range excludes its maximum, so this picks pattern 1 or 2 with equal
	    // chance.
	    switch (Random.Range(1,3)) {
		    case 1:
			    foreach (PartCircle p in _PartBreak1) {
				    p.part.SetActive(true);
				    p._Rigi.isKinematic = false;
				    Vector3 _rotation = new Vector3(Random.Range(-90f, 90f), Random.Range(-90f, 90f),
					    Random.Range(-90f, 90f));
				    p._Rigi.angularVelocity = _rotation; 
				    
				    float x = 0, z = 0;
				    // Each of the first three pieces is pushed into its own quadrant. Index 0 goes
				    // toward negative x and z, index 1 toward positive x and z, and index 2 toward
				    // negative x and positive z. A fourth or later piece keeps x = z = 0 and only
				    // rises.
				    if(_PartBreak1.IndexOf(p) == 0)x = z = Random.Range(-1f, -0.1f);
				    else if(_PartBreak1.IndexOf(p) == 1)x = z = Random.Range(0f, 1.1f);
				    else if(_PartBreak1.IndexOf(p) == 2) {
					    x = Random.Range(-1f, -0.1f);
					    z = Random.Range(0f, 1.1f);
				    }
				    // The horizontal part is scaled by 800 and the upward part is 150 to 300. For
				    // example, x = -0.5 gives -400 on the x axis.
				    Vector3 Direction = new Vector3(x * 800f,Random.Range(1f,2f) * 150f,z * 800f);
				    
				    
				    
				    p._Rigi.AddForce(Direction,ForceMode.Impulse);

				    p._Rigi.gameObject.layer = 15;

			    }
			    break;
		    case 2:
			    foreach (PartCircle p in _PartBreak2) {
				    p.part.SetActive(true);
				    p._Rigi.isKinematic = false;
				    Vector3 _rotation = new Vector3(Random.Range(-90f, 90f), Random.Range(-90f, 90f),
					    Random.Range(-90f, 90f));
				    p._Rigi.angularVelocity = _rotation;		
				    
				    float x = 0, z = 0;
				    // Pattern 2 uses the mirrored quadrants. Index 0 goes toward positive x and
				    // negative z, index 1 toward positive x and z, and index 2 toward negative x
				    // and z.
				    if(_PartBreak2.IndexOf(p) == 0) { 
					    z = Random.Range(-1f, -0.1f);
					    x = Random.Range(0f, 1.1f);
					    }
				    else if(_PartBreak2.IndexOf(p) == 1)x = z = Random.Range(0f, 1.1f);
				    else if(_PartBreak2.IndexOf(p) == 2) {
					    x = z = Random.Range(-1f, -0.1f);
				    }
				    Vector3 Direction = new Vector3(x * 800f,Random.Range(1f,2f) * 150f,z * 800f);

				    p._Rigi.AddForce(Direction,ForceMode.Impulse);
				    p._Rigi.gameObject.layer = 15;
			    }
			    break;
	    }

	    foreach (Coin c in _AllCoin) {
		    c.Down();
	    }
	    foreach (Bomb b in _AllBomb) {
		    if(b != null)b.Down();
	    }
	    _tweenRotation.enabled = false;
	    // The pooled return waits in Recycle so the pieces have time to fly. NextTurn is skipped
	    // when the caller handles the turn itself.
	    StartCoroutine(Recycle());
	    if(!UseNextTurn)GamePlayCTl._instance.NextTurn();
    }

    // ham sinh vong tron
    public void SpawnCircle(int Heath,AnimationCurve animationCurve,float duration,int layer,float y,List<int> angle,Knife knifePrefabs,List<int> AngleCoin,Coin coinPrefabs,UITweener.Style style,List<int> AngleBomb,Bomb bombPrefabs) {
	    Health = Heath;
	    _tweenRotation.animationCurve = animationCurve;
	    _tweenRotation.style = style;
	    _tweenRotation.duration = duration;

	    // The spin target is set only on the Y axis. The tween stays disabled until RotateCircle
	    // rewinds and starts it.
	    _tweenRotation.to = new Vector3(0, y, 0);
	    _tweenRotation.enabled = false;
	    _ResetCircle(layer);

	    _AllKnifes.Clear();
	    _AllCoin.Clear();
	    if (AngleCoin.Count != 0 || AngleBomb.Count != 0) {
		    // The coin and bomb holder turns one full turn opposite to the ring's spin direction.
		    // For example, y = 720 gives -360, and y = 0 gives -360 because Mathf.Sign(0) is 1.
		    _TweenRotateApple.to = new Vector3(0, -360 * Mathf.Sign(y),0);
		    _TweenRotateApple.animationCurve = _AnimationCurvesAppleAndBomb[Random.Range(0,_AnimationCurvesAppleAndBomb.Count)];
		    _TweenRotateApple.ResetToBeginning();
		    _TweenRotateApple.PlayForward();
	    }
	    
	    
	    
	    // Each coin is parented to the turning holder and placed at the x and z that GetPosiKnife
	    // gives for its angle. It is laid flat by the 90 degree X rotation and put on the ring's
	    // layer.
	    for (int i = 0; i < AngleCoin.Count; i++) {

		    Coin coin = coinPrefabs.Spawn(_TweenRotateApple.transform);
		    coin.SpawnCoin();
		    coin.transform.localPosition = new Vector3(Func.instance.GetPosiKnife(AngleCoin[i]).x, 0,
			    Func.instance.GetPosiKnife(AngleCoin[i]).z);
		    _AllCoin.Add(coin);
		    coin.gameObject.layer = layer;
		    coin.transform.localEulerAngles = new Vector3(90, 0, 0);
	    }

	    for (int i = 0; i < AngleBomb.Count; i++) {
		    Bomb bomb = bombPrefabs.Spawn(_TweenRotateApple.transform);
		    bomb.ResetBomb();
		    bomb.transform.localPosition = new Vector3(Func.instance.GetPosiKnife(AngleBomb[i]).x, 0,
			    Func.instance.GetPosiKnife(AngleBomb[i]).z);
		    bomb.gameObject.layer = layer;
		    _AllBomb.Add(bomb);
	    }
	    
	    RotateCircle();
    }

    public void SetMaterial() {
	   int random = UnityEngine.Random.Range(0, _AllMaterialCircle.Count);
	   ID = random;
	   foreach (MeshRenderer meshRenderer in _AllMeshRender) {
		   meshRenderer.material = _AllMaterialCircle[random];
	   }
    }

    /// <summary>
    /// Keeps drawing material indices until it finds one that is not in NoUse. It then applies that
    /// material and stores the index as ID.
    /// </summary>
    public void SetMaterial(List<int> NoUse) {
	   bool next = false;
	   while (!next) {
		   int random = UnityEngine.Random.Range(0, _AllMaterialCircle.Count);
		   if (!NoUse.Contains(random)) {
			   ID = random;
			   foreach (MeshRenderer meshRenderer in _AllMeshRender) {
				   meshRenderer.material = _AllMaterialCircle[random];
			   }   
			   next = true;
		   }
	   }
    }

    /// <summary>
    /// Rewinds before playing so every spawn spins from the start of the curve.
    /// </summary>
    public void RotateCircle() {
	   _tweenRotation.ResetToBeginning();
	   _tweenRotation.enabled = true;
	   _tweenRotation.PlayForward();
    }

    /// <summary>
    /// Puts every piece back at its stored local position and rotation and makes it kinematic. It
    /// shows the intact pieces and hides both shatter sets. The ring's own rotation is zeroed so
    /// the spin tween starts from rest.
    /// </summary>
    void _ResetCircle(int layer) {
	    if (!_IsHaveData) _IsHaveData = true;
	    foreach (PartCircle pCircle in _partCircles) {
		    pCircle.part.layer = layer;
		    pCircle.part.transform.localPosition = pCircle.Position;
		    pCircle.part.transform.localEulerAngles = pCircle._Rotation;
		    pCircle._Rigi.isKinematic = true;
		    pCircle.part.SetActive(true);
	    }
	    foreach (PartCircle pCircle in _PartBreak1) {
		    pCircle.part.layer = layer;
		    pCircle.part.transform.localPosition = pCircle.Position;
		    pCircle.part.transform.localEulerAngles = pCircle._Rotation;
		    pCircle._Rigi.isKinematic = true;
		    pCircle.part.SetActive(false);
	    }
	    foreach (PartCircle pCircle in _PartBreak2) {
		    pCircle.part.layer = layer;
		    pCircle.part.transform.localPosition = pCircle.Position;
		    pCircle.part.transform.localEulerAngles = pCircle._Rotation;
		    pCircle._Rigi.isKinematic = true;
		    pCircle.part.SetActive(false);

	    }

	    transform.localEulerAngles = Vector3.zero;
    }

    /// <summary>
    /// After three seconds it returns particles, coins, bombs and the ring itself to the pool, then
    /// empties those lists.
    /// </summary>
    IEnumerator Recycle() {
	    yield return new WaitForSeconds(3);
	    foreach (ParticleSystem particleSystem in _ALlParticle) {
		    particleSystem.gameObject.Recycle();
	    }

	    foreach (Coin c in _AllCoin) {
		    c.Recycle();
	    }

	    foreach (Bomb b in _AllBomb) {
		    b.Recycle();
	    }
	     

	    _AllCoin.Clear();
	    _ALlParticle.Clear();
	    _AllBomb.Clear();
	    this.gameObject.Recycle();
    }

    /// <summary>
    /// Moves the ring from wherever it currently sits to the target, starting from the beginning of
    /// the tween.
    /// </summary>
    public void MoveTween(Vector3 to) {
	    _tweenPosition.from = transform.localPosition;
	    _tweenPosition.to = to;
	    _tweenPosition.ResetToBeginning();
	    _tweenPosition.PlayForward();
    }

    public void SetEndTween() {
	    // Outside bonus mode, EndTween is attached so a knife is created when the move finishes.
	    if(!GamePlayCTl._instance._IsBonus)_tweenPosition.SetOnFinished(EndTween);

    }

    public void EndTween() {
	    GamePlayCTl._instance.InstantiateKnife();
	    _tweenPosition.RemoveOnFinished(new EventDelegate(EndTween));
    }

    /// <summary>
    /// Disabling the tween components pauses the ring and the holder in place. RotateAgain
    /// re-enables them without rewinding, unlike RotateCircle.
    /// </summary>
    public void StopRotate() {
	   _tweenRotation.enabled = false;
	   _TweenRotateApple.enabled = false;
    }

    public void RotateAgain() {
	    _tweenRotation.enabled = true;
	    _TweenRotateApple.enabled = true;
    }
    
}
