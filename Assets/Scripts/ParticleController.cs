using System;
using UnityEngine;

[Serializable]
public class ParticleController : MonoBehaviour
{
    public ParticleEmitter[] particlesToControlTab;
    
    public virtual void Update()
    {
    }

    public virtual void StartEmit(int n)
    {
        // Any positive n turns every emitter on; zero or negative turns all off.
        foreach (var particle in particlesToControlTab) particle.emit = n > 0 ? true : false;
    }
}
