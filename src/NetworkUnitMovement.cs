/*
 * Smooths remote copies of a networked object. The owner writes its position and rotation into
 * each serialization, and other clients store them as targets. Each frame, a non-owned object
 * moves 10% of the remaining gap toward its target.
 */
using UnityEngine;

public class NetworkUnitMovement : Photon.MonoBehaviour {
	void Start () {
	}

	private Vector3 realPos = Vector3.zero;
	private Quaternion realRotation = Quaternion.identity;

    void Update()
    {
		if (photonView.isMine)
        {
            
        }
        else
        {
            // With a fixed 0.1 factor, a gap of 1 becomes 0.9 after one frame and 0.81 after two,
            // so the copy eases in without snapping.
            this.transform.position = Vector3.Lerp(this.transform.position, realPos, 0.1f); 
            this.transform.rotation = Quaternion.Lerp(this.transform.rotation, realRotation, 0.1f);
        }
    }

	public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
		if (stream.isWriting) {
			stream.SendNext (transform.position);
			stream.SendNext (transform.rotation);
		} else {
			// Values must be read in the same order they were sent: position first, then rotation.
			realPos = (Vector3) stream.ReceiveNext();
			realRotation = (Quaternion) stream.ReceiveNext();
		}
	}
}
