/*
 * Releases a group of objects by index. Every child with a rigidbody becomes non-kinematic so
 * physics takes over, and a child named Particles starts its particle system.
 */
using UnityEngine;

public class RotatedRoomScenario : MonoBehaviour {

	public Transform[] objects;
	
	void destroyCubeAtIndex(int index)
	{
		// Indexes past the end of the array and empty entries are ignored.
		if(index < objects.Length && objects[index] != null)
		{
			makeChildActive(objects[index]);
		}
	}
	
	void makeChildActive(Transform obj)
	{
		for(int i=0; i < obj.childCount; i++)
		{
			Transform child = obj.GetChild(i);
			if(child != null)
			{
				if(child.rigidbody != null)
				{
					child.rigidbody.isKinematic = false;
					
					
				}
				if(child.name == "Particles")
				{
					ParticleSystem particles = child.GetComponent<ParticleSystem>();
					if(particles != null)
						particles.Play();
				}
				
			}
		}
	}
	
	
}
