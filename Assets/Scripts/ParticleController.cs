/*
 * Switches emission for every emitter in particlesToControlTab together: a positive n turns it on,
 * and zero or less turns it off.
 */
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
        foreach (var emitter in particlesToControlTab) emitter.emit = n > 0;
    }
}
