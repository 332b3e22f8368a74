using UnityEngine;


//-----------------------------------------------------------------------------
public class PotableMagnet : MonoBehaviour
{
		ParticleSystem effect;
		/// <summary>
		/// The method MagneticField below shares its name with this field's type, which is legal in C#.
		/// </summary>
		MagneticField magnet = new MagneticField ();
	
		//-----------------------------------------------------------------------------
		// 메서드
		//-----------------------------------------------------------------------------
		public bool IsPlayEffect ()
		{
				// Throws if Awake found no ParticleSystem child.
				return effect.isPlaying;
		}
	
		//-----------------------------------------------------------------------------
		// Unity
		//-----------------------------------------------------------------------------
		public void MagneticField (Room effectRoom)
		{
				// The particle effect and the room effect happen in the same call; the effect's
				// playing state is what IsPlayEffect reports.
				effect.Play ();
		
				magnet.OccurEffect (effectRoom);
		}
	
		void Awake ()
		{
				effect = transform.GetComponentInChildren<ParticleSystem> ();
		}
		//-----------------------------------------------------------------------------
}
