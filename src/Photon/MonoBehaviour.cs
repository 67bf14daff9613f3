/*
 * Unity base class that carries a PhotonView reference, which GetPhotonView returns.
 */
namespace Photon
{
	public class MonoBehaviour : UnityEngine.MonoBehaviour
	{
		public PhotonView photonView;

		public PhotonView GetPhotonView()
		{
			return this.photonView;
		}
	}
}
