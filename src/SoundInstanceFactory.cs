/*
 * Concrete pool of SoundInstance objects; Factory supplies all of its behaviour.
 */
using UnityEngine;

public class SoundInstanceFactory : Factory<SoundInstance>
{


}
