using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Dodging AI. A row of sensors spans x, and sensors lying in a bullet's predicted path are
/// disabled. The ship then moves toward the nearest sensor still enabled.
/// </summary>
public class MGPlayerAI : MonoBehaviour
{
	public LayerMask sensorLayer;
	private EBull[] enemyBullets;
	private Dictionary<EBull, Vector3> bullVelocity = new Dictionary<EBull, Vector3>();
	private Dictionary<EBull, Vector3> bullPos = new Dictionary<EBull, Vector3>();
	private UbhObjectPool uop;
	private BoxCollider2D[] sensors;
	public int sensorCount = 20;
	public float moveSpeed = 10;
	private float sensorHeight = 0.5f;
	private float halfScreenWidth;
	public float screenWidth = 7;
	private Vector3 targetPos;
	private List<Collider2D> safeZones;
	private Vector2 defaultBoxCastSize = new Vector2(0.2f, 0.2f);
	private float predictTime = 1;


	private void Start()
	{
		halfScreenWidth = screenWidth / 2;

		//Bien pool cua dạn
		uop = FindObjectOfType<UbhObjectPool>();

		// Rounds down to an even count so both halves fill the array; 21 becomes 20.
		sensorCount = sensorCount / 2 * 2;

		//Khoi tao mang collider2d dài sensorCount
		sensors = new BoxCollider2D[sensorCount];

		//Chia độ rộng màn chiếu vao sensorcount (số count truyền vào trong inspector)
		float sensorWidth = 2 * screenWidth / sensorCount;

		//Vòng for chạy qua sensorCount
		for (int ii = sensorCount / 2, i = 0; i < ii; ++i)
		{
			// Gọi hàm CreatSensor tạo ra các collider dọc chiều rộng màn hình
			sensors[i] = CreateSensor(sensorWidth);
			sensors[i].transform.localPosition = new Vector3(-i * sensorWidth, 0, 0);

			sensors[i + ii] = CreateSensor(sensorWidth);
			sensors[i + ii].transform.localPosition = new Vector3(i * sensorWidth, 0, 0);
		}

		targetPos = transform.position;
	}

	private BoxCollider2D CreateSensor(float sensorWidth)
	{
		BoxCollider2D sensor = new GameObject().AddComponent<BoxCollider2D>();
		sensor.transform.SetParent(transform);

		//Làm 0 local position localscale local rotate
		sensor.transform.ZeroToParent(false);

		sensor.size = new Vector2(sensorWidth, sensorHeight);

		// set layer cho đối tượng transform
		sensor.gameObject.layer = (int)Mathf.Log(sensorLayer.value, 2);
		return sensor;
	}

	private void RefreshBullets()
	{
		enemyBullets = uop.GetComponentsInChildren<EBull>();

		// Tạo bẩng lưu vị trí danh sách viên đạn
		foreach (EBull eb in enemyBullets)
		{
			if (bullPos.ContainsKey(eb))
			{
				// Velocity is the displacement since the previous sample, not per second. A bullet
				// only gets one from its second frame onward.
				bullVelocity[eb] = eb.transform.position-bullPos[eb];
			}

			bullPos[eb] = eb.transform.position;
		}
	}

	private void Update()
	{
		if(GameManager.state != GameManager.State.Playing) return;

		GetNearestSafePos();

		if (targetPos != transform.position)
		{
			// Kẹp giá trị x trong khoảng -halfScreenWidth đến halfScreenWidth
			targetPos.x = Mathf.Clamp(targetPos.x, -halfScreenWidth, halfScreenWidth);
			transform.position = Vector3.MoveTowards(transform.position, targetPos, Time.deltaTime * moveSpeed);
		}
	}

	private void Init()
	{

	}

	public void GetNearestSafePos()
	{
		// Hàm lay thong tin player AI theo dõi dạn 
		RefreshBullets();

		// All sensors are re-enabled each frame before the bullet casts switch off the ones in
		// their path.
		foreach (BoxCollider2D sensorCollider in sensors)
			sensorCollider.enabled = true;

		int i, j;

		for (i = 0, j = enemyBullets.Length; i < j; ++i)
		{
			// Nếu từ điển bull velocity có tồn tại đối tượng thì ...
			if (bullVelocity.ContainsKey(enemyBullets[i]))
			{
				// Sweeps a 0.2 box along one frame's displacement and disables every sensor it
				// touches.
				RaycastHit2D[] collideds = Physics2D.BoxCastAll
				(
					enemyBullets[i].transform.position,
					defaultBoxCastSize,
					0,
					bullVelocity[enemyBullets[i]].normalized,
					bullVelocity[enemyBullets[i]].magnitude,
					sensorLayer
				);

				for (int ii = 0, jj = collideds.Length; ii < jj; ++ii)
				{
					collideds[ii].collider.enabled = false;
				}
			}
		}

		safeZones = new List<Collider2D>();

		//for each chọn vùng collider có thể tiến đến với tham số là true (activate == true);
		foreach (BoxCollider2D sensorCollider in sensors)
			if (sensorCollider.enabled)
				safeZones.Add(sensorCollider);

		// The search starts at screenWidth squared, so zones farther than screenWidth are ignored.
		// If none qualify, the previous target is kept.
		float tmpDis = screenWidth * screenWidth;
		Collider2D lastSafeZone = null;
		float resultDis;

		foreach (Collider2D safeZone in safeZones)
		{
			resultDis = (safeZone.transform.position - transform.position).sqrMagnitude;
			if (tmpDis > resultDis)
			{
				tmpDis = resultDis;
				lastSafeZone = safeZone;
			}
		}

		if(lastSafeZone != null)
			targetPos = lastSafeZone.transform.position;
	}
}
