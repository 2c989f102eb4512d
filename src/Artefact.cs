/*
 * A collectible artefact that tints its glow, its own material and its particles with one color,
 * and reports collection to the interface.
 */
using UnityEngine;

public class Artefact : CollectedItem 
	{
	public string artefactName = string.Empty;
	public int rating = 500;
	public Color color = Color.yellow;
	
	void Start() {
		// Only the RGB of the glow tint is replaced; its existing alpha is kept.
		Color glowColor = glow.renderer.material.GetColor("_TintColor");
		glowColor.r = color.r;
		glowColor.g = color.g;
		glowColor.b = color.b;
		
		glow.renderer.material.SetColor("_TintColor", glowColor);
		
		if(gameObject.renderer != null)
		{
			gameObject.renderer.material.color = color;
		}
		
		particles.startColor = color;
	}
	
	
	/// <summary>
	/// The base collected is not called here; only the interface is notified.
	/// </summary>
	public override void collected() 
		{
		Interface.obj.collectArtefact();
		}
	
	
    public void deactivate()
    {
        glow.gameObject.SetActive(false);

        if (anim != null) anim.gameObject.SetActive(false);
    }
}
