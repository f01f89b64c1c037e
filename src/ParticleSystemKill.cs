/*
 * Destroys its GameObject once its particle system has played and then stopped; it can also start
 * the system in Start.
 */
using UnityEngine;

public class ParticleSystemKill : MonoBehaviour {

    private ParticleSystem _particleSys;
    private bool _hasPlayed;
    public bool AutoPlay;

    void Start() {
        _particleSys = GetComponent<ParticleSystem>();

        if (AutoPlay) {
            _particleSys.Play();
        }
    }

    void Update() {

        if (_particleSys.isPlaying) {
            _hasPlayed = true;
        }

        // The flag keeps a system that has not started yet from being destroyed.
        if (_hasPlayed && _particleSys.isStopped) {
            Destroy(this.gameObject);
        }
    }
}
