/*
 * Shows this object only while the latest GrabIconMessage says true. It subscribes before hiding
 * itself, so it still hears messages while inactive.
 */
using Player;
using UnityEngine;

namespace HUD
{
	public class CrossHair : MonoBehaviour
	{
		private void Awake()
		{
			MessageBroker.Instance().SubscribeTo<GrabIconMessage>(ChangeCrossHair);
			gameObject.SetActive(false);
		}

		private void OnDestroy()
		{
			MessageBroker.Instance().UnSubscribeFrom<GrabIconMessage>(ChangeCrossHair);
		}

		private void ChangeCrossHair(GrabIconMessage message)
		{
			gameObject.SetActive(message.Value);
		}
	}
}
