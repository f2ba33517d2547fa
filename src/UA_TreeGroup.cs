/*
 * Replaces every child renderer's materials with copies that use dissolve shaders and carry
 * _MaxDist and _MinDist, then activates or deactivates each child Tree object each frame by its
 * squared distance to the player head published in UA_GlobalPlayerInfo. The shader fields must
 * already be filled, as SetShader does, before Start copies them into the materials. AlwaysLOD
 * sets both distances to zero, deactivates every tree in Start and turns Update into a no-op.
 */
using UnityEngine;
using System.Collections.Generic;

public class UA_TreeGroup : MonoBehaviour {
	private MaterialPropertyBlock mpb;

	private List<Tree> TreeList;
	
	private Transform PlayerHead;

	[HideInInspector]
	public Shader DissolveLeafShader;
	
	[HideInInspector]
	public Shader DissolveBarkShader;

	[HideInInspector]
	public Shader DissolveBillboardShader;
	
	public bool AlwaysLOD = false;
	
	// 無効化される距離
	public float Distance = 50;
	
	// 無効化されなくなる最大サイズ
	public float MaxTreeSize = 20;
	
	//--------------------------------
	
	private float SqDistance; // 距離の2乗
	
	/// <summary>
	/// Gets the unique materials.
	/// </summary>
	/// <returns>
	/// The unique materials.
	/// </returns>
	private List<Material> GetUniqueMaterials()
	{
		// Get mesh-render components
		MeshRenderer[] renderers = this.gameObject.GetComponentsInChildren<MeshRenderer>();
		
		// Search unique materials
		List<Material> uniqueMaterials = new List<Material>();
		// A material shared by several renderers is listed once, so it is copied once.
		for(int i = 0 ; i < renderers.Length ; i++)
		{
			MeshRenderer renderer = renderers[i];
			foreach(Material material in renderer.sharedMaterials)
			{
				if(!uniqueMaterials.Contains(material))
				{
					uniqueMaterials.Add(material);
				}
			}
		}
		return uniqueMaterials;
	}
	
	/// <summary>
	/// Sets the dissolve materials.
	/// </summary>
	/// <param name='previousMaterial'>
	/// Previous material.
	/// </param>
	/// <param name='newMaterials'>
	/// New materials.
	/// </param>
	private void SetDissolveMaterials(List<Material> previousMaterial , List<Material> newMaterials)
	{
		// Get mesh-render components
		MeshRenderer[] renderers = this.gameObject.GetComponentsInChildren<MeshRenderer>();
		
		for(int i = 0 ; i < renderers.Length ; i++)
		{
			MeshRenderer renderer = renderers[i];
			
			// Set new materials
			Material[] materials = renderer.sharedMaterials;
			// Each slot gets the copy at the same index as its original; the lookup succeeds
			// because both lists come from the same renderers.
			for(int j = 0 ; j < materials.Length ; j++)
			{
				// Get index
				int index = previousMaterial.FindIndex((x)=>x==materials[j]);
				materials[j] = newMaterials[index];
			}
			renderer.materials = materials;
		}
	}
	
	/// <summary>
	/// Sets the shader.
	/// </summary>
	public void SetShader()
	{
		DissolveLeafShader = Shader.Find("DissolveNature/Tree Creator Leaves Fast Optimized Dissolve");
		DissolveBarkShader = Shader.Find("DissolveNature/Tree Creator Bark Optimized Dissolve");
		DissolveBillboardShader = Shader.Find("DissolveNature/TreeBillboard Dissolve");
	}
	
	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start ()
	{
		if(AlwaysLOD)
		{
			Distance = 0; 
			MaxTreeSize = 0;
		}
		
		// Squaring the threshold lets Update compare against sqrMagnitude without a square root;
		// the defaults give (50+20)² = 4900.
		SqDistance = (Distance + MaxTreeSize) * (Distance + MaxTreeSize) ;
		
		List<Material> PreviousMaterials = GetUniqueMaterials();
		List<Material> NewMaterials = new List<Material>();
		for(int i = 0 ; i < PreviousMaterials.Count ; i++)
		{
			Material PreviousMaterial = PreviousMaterials[i];
			Material m = new Material(PreviousMaterial);
			
			// Set shader
			if(m.name.Contains("Leaf"))
			{
				m.shader = DissolveLeafShader;
			}
			if(m.name.Contains("Bark"))
			{
				m.shader = DissolveBarkShader;
			}
			if(m.name.Contains("Billboard"))
			{
				m.shader = DissolveBillboardShader;
			}

			// Change name and add on list
			m.name = m.name + "_Inst";
			// With the defaults, _MaxDist is 50 and _MinDist is 70.
			m.SetFloat("_MaxDist",Distance);
			m.SetFloat("_MinDist",Distance + MaxTreeSize);
			
			NewMaterials.Add(m);
		}
		
		// Set dissolve materials
		SetDissolveMaterials(PreviousMaterials , NewMaterials);
		
		// Get trees in childgren
		TreeList = new List<Tree>();
		
		// GetComponentsInChildren without includeInactive skips trees that are inactive at this
		// point, so they are never toggled later.
		TreeList.AddRange(transform.GetComponentsInChildren<Tree>());
		
		if (AlwaysLOD)
		{
			for(int i = 0 ; i < TreeList.Count ; i++)
				TreeList[i].gameObject.SetActive(false);
		}

	}
	
	/// <summary>
	/// プレイヤーとの距離に応じて木の表示を切り替える
	/// </summary>
	void Update ()
	{
		if(AlwaysLOD)
			return;
		
		PlayerHead = UA_GlobalPlayerInfo.Instance.m_HeadTransform;
		
		// Recomputed every frame so changes to Distance or MaxTreeSize in the inspector take
		// effect.
		SqDistance = (Distance + MaxTreeSize) * (Distance + MaxTreeSize) ;
		
		for(int i = 0 ; i < TreeList.Count ; i ++)
		{
			// Measured from the tree's pivot; a tree 80 units away gives 6400, which is more than
			// 4900, so it is deactivated.
			float dist = (TreeList[i].transform.position - PlayerHead.position).sqrMagnitude;
			
			// 非表示
			if( dist > SqDistance)
			{
				TreeList[i].gameObject.SetActive(false);
			}
			else // 表示
			{
				TreeList[i].gameObject.SetActive(true);
			}
		}
	}// UpdateEnd
	
}// ClassEnd
