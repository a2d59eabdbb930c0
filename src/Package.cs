/*
 * Scores a package at most once, when it enters a ScoreTrigger whose renderer colour equals its
 * child's colour, and breaks it on a hard hit against anything but another package. Scoring sends
 * AddScoreMessage through MessageBroker. A break after scoring sends the negative amount, spawns
 * brokenPrefab and destroys the package. If the package is on the Player layer, which
 * HandController gives held items, the break first makes the hand drop it.
 */
using System.Collections;
using FMODUnity;
using Player;
using UnityEngine;


public class Package : MonoBehaviour
{
   public int score;

   public float maxImpulseForce;

   public float lifeTimeAfterScored;

   public GameObject child;

   public GameObject brokenPrefab;

   private bool _hasScored = false;
   public bool collisionDebugMode;

   private void OnTriggerEnter(Collider other)
   {
      if (!other.CompareTag("ScoreTrigger")) return;
      // A colour mismatch, or any later trigger entry after scoring, plays the incorrect sound
      // instead.
      if (IsSameColor(other) && !_hasScored)
      {
         
         MessageBroker.Instance().Send(new AddScoreMessage(score));
         _hasScored = true;
         RuntimeManager.PlayOneShotAttached("event:/SFX/Packets/correctPackageEvent", gameObject);
      }
      else RuntimeManager.PlayOneShotAttached("event:/SFX/Packets/incorrectPackageEvent", gameObject);
      // The timed destroy starts on every ScoreTrigger entry, matched or not, whenever
      // lifeTimeAfterScored is positive.
      if (lifeTimeAfterScored > 0)
      {
         StartCoroutine(DestroyAfterSeconds(lifeTimeAfterScored));
      }
   }

   private void OnCollisionEnter(Collision other)
   {
      if (other.collider.CompareTag("Package")) return;

      if (collisionDebugMode)
      {
         Debug.Log($"{gameObject.name} Hit {other.collider.name}: magnitude = {other.impulse.magnitude}, limit = {maxImpulseForce}");
      }     

      if (other.impulse.magnitude < maxImpulseForce)
      {
         return;
      }

      if (_hasScored)
      {
         MessageBroker.Instance().Send(new AddScoreMessage(-score));
      }

      if (gameObject.layer == LayerMask.NameToLayer("Player"))
      {
         HandController.CurrentHandController.OnDrop();
      }
      // Spawning under this transform copies its world pose; unparenting keeps the pieces alive
      // through the Destroy below.
      Instantiate(brokenPrefab, transform).transform.parent = null;

      Destroy(gameObject);

   }

   private bool IsSameColor(Component other)
   {
      return child.GetComponent<Renderer>().material.color == other.GetComponent<Renderer>().material.color;
   }

   private IEnumerator DestroyAfterSeconds(float seconds)
   {
      yield return new WaitForSeconds(seconds);
      Destroy(this.gameObject);
   }
}
