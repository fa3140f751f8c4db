/*
 * Plays scope animation clips that follow the weapon's shooting state. Init stores the fire type,
 * the interval between shots and the pre-shot ramp length. SetShooting and ShotOccured start the
 * pre-shoot, start or stop clips. Update counts down the start clip's time in real time, switches
 * automatic fire to the looping clip, and ramps the pre-shoot clip's speed.
 */
using UnityEngine;
namespace Zenmetor.ContractKiller3.Model
{
[RequireComponent(typeof(Animation))]
public class ShootingScopeBehaviour : MonoBehaviour
{
	public AnimationClip loopPreShootAnimation;
	public AnimationClip startShootAnimation;
	public AnimationClip loopShootAnimation;
	public AnimationClip stopShootAnimation;
	private float _timeByStart;
	private float _timeFromStart;
	private bool _isShooting;
	private FireType _fireType;
	private float _shotInteval = 1f;
	private float _lengthPreShoot;


	public ShootingScopeBehaviour ()
	{
	}

	public void
	Init (FireType fireType, float fireRate, float lengthPreShot)
	{
		_fireType = fireType;
		_shotInteval = Utils.GetShotInterval (fireRate);
		_lengthPreShoot = lengthPreShot;
	}

	public void
	ShotOccured (bool zooming)
	{
		// Single shots react only while zooming; automatic fire also needs SetShooting(true) to
		// have been called first.
		if (!zooming || (!_isShooting && _fireType == FireType.Automatic))
			return;

		// A positive _timeByStart means an earlier start clip is still counting down, so a new one
		// is not restarted mid-play.
		if (_timeByStart <= 0)
			if(startShootAnimation != null && !animation.IsPlaying(startShootAnimation.name))
		{
				if(loopShootAnimation == null || !animation.IsPlaying(loopShootAnimation.name))
				{
					_timeByStart = startShootAnimation.length;
					animation.Play (startShootAnimation.name);
				}
		}
	}

	public void
	SetShooting (bool isShooting, bool zooming)
	{
		_isShooting = isShooting;

		if (!zooming)
			return;

		if (isShooting)
		{
			if (loopPreShootAnimation != null)
			{
				_timeFromStart = 0;
				animation.Play(loopPreShootAnimation.name);
			}
		}
		else if (_fireType == FireType.Automatic && stopShootAnimation != null)
		{
			animation.Play (stopShootAnimation.name);
		}
	}

	private void
	OnEnable()
	{
		_timeByStart = 0;
		_timeFromStart = 0;
		transform.localScale = Vector3.one;
	}

	private void
	Update ()
	{
		if (_timeByStart > 0) {
			_timeByStart -= Env.realTime.Delta;
			if (_timeByStart <= 0) {
				_timeByStart = 0;
			}
		}
		
		// The loop starts only after the start clip's time has run out, and only while another
		// clip is playing that is not the pre-shoot, stop or loop clip.
		if (animation.isPlaying && _fireType == FireType.Automatic && _timeByStart <= 0 &&
			loopShootAnimation != null && !animation.IsPlaying(loopShootAnimation.name))
		{
			if(loopPreShootAnimation == null || !animation.IsPlaying(loopPreShootAnimation.name))
			{
				if(stopShootAnimation == null || !animation.IsPlaying(stopShootAnimation.name))
				{
					animation.Play (loopShootAnimation.name);
					// The speed makes one loop cycle last one shot interval: a 0.5 s clip with 0.1
					// s between shots plays at speed 5.
					animation [loopShootAnimation.name].speed = loopShootAnimation.length / _shotInteval;
				}
			}
		}

		_timeFromStart += Env.realTime.Delta;

		if (loopPreShootAnimation != null && animation.IsPlaying (loopPreShootAnimation.name) && _lengthPreShoot > 0)
		{
			// Ramps the pre-shoot clip from still to normal speed over _lengthPreShoot; with 0.4
			// s, it plays at half speed after 0.2 s. SetShooting resets _timeFromStart when it
			// starts this clip.
			animation [loopPreShootAnimation.name].speed = Mathf.Clamp01 (_timeFromStart / _lengthPreShoot);
		}
	}
}
}
