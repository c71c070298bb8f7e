/*
 * Draws a six-axis status radar chart as six triangle meshes under this object, rotated 60 degrees
 * apart. On its first call initPlane builds the child objects, meshes and material and keeps the
 * meshes and vertex arrays. Later calls go to setStatus, which only rewrites each triangle's
 * vertices. Each stat is divided by maxStatus and floored at minStatus, so a zero stat still
 * leaves a sliver. progressStart replays the scale tween and progressStop cancels it.
 */
using UnityEngine;
using System.Collections.Generic;

public class RadarChart : MonoBehaviour {
	public const float minStatus = 0.03f;
	public string shaderPath = "Material/RadarChart";
	public TweenScale tweenScale;
	public float maxStatus;
	private List<MeshFilter> meshFilter = new List<MeshFilter>();
	private	List<Vector3[]> Vert		= new List<Vector3[]>();
	private List<Mesh> meshList			= new List<Mesh>();

	public void progressStart () {
		if ( this.tweenScale == null ) {
			return ;
		}
		this.tweenScale.enabled = false;
		this.tweenScale.ResetToBeginning();
		this.tweenScale.PlayForward();
	}

	public void progressStop () {
		if ( this.tweenScale == null ) {
			return ;
		}
		this.tweenScale.enabled = false;
		this.gameObject.transform.localScale = Vector3.zero;
	}

	void Update () {
		foreach ( MeshFilter filter in this.meshFilter ) {
			// Every frame each triangle object is put back on the Default layer, whatever layer it
			// was moved to.
			filter.gameObject.layer = LayerMask.NameToLayer("Default");
		}
	}

	public void setStatus ( Character.Status status, int maxStatus ) {
		// ステータスの登録
		this.maxStatus = maxStatus;
		float[] chartStatus = new float[6];
		// For example, power 50 with maxStatus 200 gives 0.25, and power 0 gives minStatus 0.03;
		// the ratio is not capped, so a stat above maxStatus gives more than 1.
		chartStatus[0] = Mathf.Max(RadarChart.minStatus, (float)status.power / (float)maxStatus);
		chartStatus[1] = Mathf.Max(RadarChart.minStatus, (float)status.speed / (float)maxStatus);
		chartStatus[2] = Mathf.Max(RadarChart.minStatus, (float)status.technique / (float)maxStatus);
		chartStatus[3] = Mathf.Max(RadarChart.minStatus, (float)status.brain / (float)maxStatus);
		chartStatus[4] = Mathf.Max(RadarChart.minStatus, (float)status.staminaMax / (float)maxStatus);
		chartStatus[5] = Mathf.Max(RadarChart.minStatus, (float)status.jump / (float)maxStatus);
		// Triangle i joins the center, stat i on one edge and stat i+1 on the other, and (i + 1) %
		// 6 wraps triangle 5 back to stat 0 so the outline closes. These writes replace existing
		// Vert and meshList entries, so initPlane must have built them first.
		for(int i = 0; i < 6; i++) {
			// 2D表示
			this.Vert[i] = new Vector3[3]{
				new Vector3(0, 0, 0),
				new Vector3(-1 * chartStatus[(i + 1) % 6], 1 * chartStatus[(i + 1) % 6], 0),
				new Vector3(1 * chartStatus[i], 1 * chartStatus[i], 0),
			};
			this.meshList[i].vertices = this.Vert[i];
		}
	}

	public void initPlane( Character.Status status, int maxStatus, EventDelegate callBack = null ) {
		// ステータスの登録
		this.maxStatus = maxStatus;

		// A non-empty Vert means the meshes already exist, so only the vertices are updated and
		// callBack is not added again.
		if ( this.Vert.Count != 0 ) {
			this.setStatus(status, maxStatus);
			return ;
		}

		this.tweenScale = this.gameObject.GetComponent<TweenScale>();
		if ( callBack != null ) {
			EventDelegate.Add(this.tweenScale.onFinished, callBack);
		}

		float[] chartStatus = new float[6];
		chartStatus[0] = Mathf.Max(RadarChart.minStatus, (float)status.power / (float)maxStatus);
		chartStatus[1] = Mathf.Max(RadarChart.minStatus, (float)status.speed / (float)maxStatus);
		chartStatus[2] = Mathf.Max(RadarChart.minStatus, (float)status.technique / (float)maxStatus);
		chartStatus[3] = Mathf.Max(RadarChart.minStatus, (float)status.brain / (float)maxStatus);
		chartStatus[4] = Mathf.Max(RadarChart.minStatus, (float)status.staminaMax / (float)maxStatus);
		chartStatus[5] = Mathf.Max(RadarChart.minStatus, (float)status.jump / (float)maxStatus);

		for(int i = 0; i < 6; i++) {
			// 親Objectの作成
			GameObject obj = new GameObject ("BuildPlane");
			obj.transform.parent			= this.gameObject.transform;
			obj.transform.localScale		= TeamOrganizeDef.RADAR_CHART_SIZE;
			obj.transform.localPosition		= new Vector3(0, 0, 0);
			// A rotation of 30 + 60i degrees places the six triangles side by side around the
			// center.
			obj.transform.localRotation		= Quaternion.Euler( new Vector3(0, 0, 30 + (i * 60)) );
			MeshFilter mesh_filtter	= obj.AddComponent<MeshFilter> ();
			this.meshFilter.Add(mesh_filtter);
			MeshRenderer mesh		= obj.AddComponent<MeshRenderer> ();
			Mesh _mesh				= mesh_filtter.mesh;
			_mesh.name				= "newMesh";
			_mesh.Clear();

			// 2D表示
			this.Vert.Add(new Vector3[3]{
				new Vector3(0, 0, 0),
				new Vector3(-1 * chartStatus[(i + 1) % 6], 1 * chartStatus[(i + 1) % 6], 0),
				new Vector3(1 * chartStatus[i], 1 * chartStatus[i], 0),
			});
			_mesh.vertices	= this.Vert[i];

			// 3角の繋げ方
			int[] _meshTriangles = {0,1,2};
			_mesh.triangles	= _meshTriangles;

			// UV座標の登録
			Vector2[] meshUV = new Vector2[3]{
				new Vector2(1f, 1f),
				new Vector2(0f, 0f),
				new Vector2(0f, 1f),
			};
			_mesh.uv = meshUV;
			this.meshList.Add(_mesh);

			// マテリアルの登録
			mesh.material	= (Material)Resources.Load(this.shaderPath);
		}
	}
}
