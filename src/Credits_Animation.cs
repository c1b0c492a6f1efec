/*
 * Shows either the English or the Persian image and logo pair, chosen by the game controller's
 * language when the scene starts. For any language other than "EN" or "FA", the objects keep their
 * scene state.
 */
using UnityEngine;


public class Credits_Animation : MonoBehaviour
{
	public GameObject logo_EN;
	public GameObject logo_FA;

	public GameObject imageEn;
	public GameObject imageFa;

	// Use this for initialization
	void Start ()
	{
		if (GlobalProperties.GameController.Language == "EN")
		{
			imageFa.SetActive (false);
			imageEn.SetActive (true);
			logo_EN.SetActive (true);
			logo_FA.SetActive (false);
		} else if (GlobalProperties.GameController.Language == "FA")
		{
			imageFa.SetActive (true);
			imageEn.SetActive (false);
			logo_EN.SetActive (false);
			logo_FA.SetActive (true);
		}
	}

	// Update is called once per frame
	void Update ()
	{

	}
}
