/*
 * Downloads the video at videoURL on start, saves it under the persistent data path and plays it
 * from that file. While the video plays, each frame copies the player's texture into the RawImage.
 * A failed download only logs the error.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using UnityEngine.Video;

namespace DORLAVIA {
	public class VideoRawImage : MonoBehaviour  {
		public string videoURL;
		private VideoPlayer m_VideoPlayer;
		private RawImage    m_RawImage;

		void Start () {
			m_VideoPlayer = GetComponent<VideoPlayer> ();
			m_RawImage = GetComponent<RawImage> ();
			m_VideoPlayer.playOnAwake = false;
			StartCoroutine (IEDownloadVideo(videoURL));
		}

		void Update () {
			if (m_VideoPlayer.isPlaying) {
				m_RawImage.texture = m_VideoPlayer.texture;
			}
		}

		IEnumerator IEDownloadVideo (string videoURL) {
			WWW www = new WWW (videoURL);
			yield return www;
			if (string.IsNullOrEmpty (www.error)) {
				// The same file name is used every run, so each new download overwrites the
				// previous copy.
				System.IO.File.WriteAllBytes (Application.persistentDataPath + "/VideoAdsEVROVIA.mp4", www.bytes);
				m_VideoPlayer.url = Application.persistentDataPath + "/VideoAdsEVROVIA.mp4";
				m_VideoPlayer.Play ();
			} else {
				Debug.LogError (www.error);
			}
			www.Dispose ();
		}
	}
}
