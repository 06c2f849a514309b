/*
 * Plays match sound effects by name and sets the background music volume. Every public call does
 * nothing when the sound setting in DB is off, and Awake mutes both sources in that case. Awake
 * also picks a base music volume per scene, which RestartBgm restores after ChangeVolumeBgm lowers
 * it.
 */
using UnityEngine;

public class GameSound : MonoBehaviour {
	/// <summary>
	/// Base music volume: 1 by default, 0.6 in gameB and 0.1 in gameC.
	/// </summary>
	private float volBgm = 1;
	[SerializeField]
	private AudioSource audioBgm;
	[SerializeField]
	private AudioSource audioSe;

	[SerializeField]
	private AudioClip clipResult;

	[SerializeField]
	private AudioClip clipCrowd;

	[SerializeField]
	private AudioClip clipKickoff;

	[SerializeField]
	private AudioClip clipLine;

	[SerializeField]
	private AudioClip clipHalf;
	[SerializeField]
	private AudioClip clipFull;
	
	[SerializeField]
	private AudioClip clipPass;
	[SerializeField]
	private AudioClip clipShoot;

	[SerializeField]
	private AudioClip clipGoal;

	[SerializeField]
	private AudioClip clipCoin;
 
	// Use this for initialization
	void Awake () {
		if(!DB.instance.IsSound){
			audioBgm.mute = true;
			audioSe.mute = true;
		}
		if( UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "gameB" )
		{
			volBgm = 0.6f;
		}
		else if( UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "gameC" )
		{
			volBgm = 0.1f;
		}

		audioBgm.volume = volBgm;
	}
	
	/// <summary>
	/// Names match the clip field names; a name that matches none plays nothing.
	/// </summary>
	public void put( string clip ){
		if(!DB.instance.IsSound){
			return;
		}
		if( clip == "clipKickoff" )
		{
			audioSe.PlayOneShot(clipKickoff);
		}
		else if( clip == "clipLine" )
		{
			audioSe.PlayOneShot(clipLine);
		}
		else if( clip == "clipHalf" )
		{
			audioSe.PlayOneShot(clipHalf);
		}
		else if( clip == "clipFull" )
		{
			audioSe.PlayOneShot(clipFull);
		}
		
		else if( clip == "clipPass" )
		{
			audioSe.PlayOneShot(clipPass);
		}
		else if( clip == "clipShoot" )
		{
			audioSe.PlayOneShot(clipShoot);
		}
		else if( clip == "clipCoin" )
		{
			audioSe.PlayOneShot(clipCoin);
		}
		// The goal sound sits outside the else chain. In scene gameD it plays the crowd clip
		// instead of the goal clip.
		if( clip == "clipGoal" )
		{
			if( UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "gameD" )
			{
				audioSe.PlayOneShot(clipCrowd);
			}
			else
			{
				audioSe.PlayOneShot(clipGoal);
			}
		}
	}

	public void ChangeVolumeBgm( float v )
	{
		if(!DB.instance.IsSound){
			return;
		}
		audioBgm.volume = v;
	}

	public void RestartBgm()
	{
		if(!DB.instance.IsSound){
			return;
		}
		audioBgm.volume = volBgm;
	}

	/// <summary>
	/// Result music plays at half the base volume and at pitch 0.95; for example, in gameB the
	/// volume is 0.6 / 2 = 0.3.
	/// </summary>
	public void ResultBgm()
	{
		if(!DB.instance.IsSound){
			return;
		}
		audioBgm.clip = clipResult;
		audioBgm.volume = volBgm / 2;
		audioBgm.pitch = 0.95f;
		audioBgm.Play();
	}

}
