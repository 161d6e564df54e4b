/*
 * Keeps a perched owl that blinks after a random delay of 0.1 to 3.3 s and, on request, swaps
 * itself for a hidden flying copy. The flying copy is loaded from Resources as ItensDeCena/OwlFly
 * plus owlNumber, made a sibling, and kept inactive. EnableOwlFly places it near the perch, up to
 * 1 unit higher, and deactivates the perched owl.
 */
using UnityEngine;

public class OwlIdle : MonoBehaviour 
{
	[Header("01,02,03... Same owl in fly")]
	public string owlNumber; 
	private Animator animOlhos;
	private GameObject owlFly;
	

	void Awake()
	{
		PreInstantiateFlyOwl();

	}
	void Start () 
	{
		animOlhos = this.GetComponentInChildren<Animator>();

		float time = Random.Range(0.1f,3.3f);

		Invoke("StartAnim",time);
	}

	void StartAnim()
	{
		animOlhos.SetTrigger("start");
	}

	void PreInstantiateFlyOwl()
	{
		string path = "ItensDeCena/OwlFly"+owlNumber;
		// owlNumber must name an existing prefab, because Awake uses it before Start runs.
		owlFly = Instantiate( Resources.Load(path,typeof(GameObject)) ) as GameObject;
		owlFly.transform.SetParent(this.transform.parent);
		owlFly.transform.position = this.transform.position;
		owlFly.SetActive(false);
	}

	public void EnableOwlFly()
	{
		float offsetY = Random.Range(-0.1f,1.0f);
		Vector3 OwlPos = new Vector3(this.transform.position.x,this.transform.position.y + offsetY, 0);
		owlFly.transform.position = OwlPos;


		owlFly.SetActive(true);
		this.gameObject.SetActive(false);
	}
}
