using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// ダイアログを表示します。
/// </summary>
public class DialogPanel : Singleton<DialogPanel>
{
	[Header("Toast")]
	public GameObject Toast2Panel;
	public Text Toast2Body;
	public Image Toast2BG;

	[Header("Dialog")]
	public GameObject ToastPanel;
	public Text ToastBody;

	[Header("Confirm")]
	public GameObject ConfirmPanel;
	public Text ConfirmBody;
	public Text ConfirmOKBody;
	public Text ConfirmCCBody;

	System.Action<bool> ThisOnEnd;
	System.Action<bool, string> InputOnEnd;

	Color ToastColor;
	Color TextColor;

	/// <summary>
	/// Gets or sets the instance.
	/// </summary>
	/// <value>The instance.</value>
	public static DialogPanel Instance
	{
		get
		{
			return mInstance;
		}
		set
		{
			mInstance = value;
		}
	}

	void Update()
	{
		if(Input.GetMouseButton(0))
		{
			iTween.Stop(gameObject);
			Toast2Panel.SetActive(false);
		}
	}
			
	/// <summary>
	/// Opens the toast2.
	/// </summary>
	/// <param name="body">Body.</param>
	public static void OpenToast(string body)
	{
		if(Instance == null) return;

		Instance.Toast2Body.text = body;
		Instance.Toast2Panel.SetActive(true);

		Instance.ToastColor = Instance.Toast2BG.color;
		Instance.TextColor = Instance.Toast2Body.color;

		iTween.Stop(Instance.gameObject);
		Instance.SetToast2BGAlpha(1f);

		iTween.ValueTo(Instance.gameObject, 
			iTween.Hash("from", 1, "to", 0, 
				"time", 1, 
				"delay", 3,
				"easetype",iTween.EaseType.linear,
				"onupdate","SetToast2BGAlpha"));
	}

	void SetToast2BGAlpha(float a)
	{
		ToastColor.a = a;
		TextColor.a = a;
		this.Toast2BG.color = ToastColor;
		this.Toast2Body.color = TextColor;

		if(a == 0)
		{
			Toast2Panel.SetActive(false);
		}
	}
		
	/// <summary>
	/// Opens the dialog.
	/// </summary>
	/// <param name="body">Body.</param>
	/// <param name="OnEnd">On end.</param>
	public static void OpenDialog (string body, System.Action<bool> OnEnd = null)
	{
		if(Instance == null) return;

		Instance.ToastBody.text = body;
		Instance.ToastPanel.SetActive(true);
		Instance.ThisOnEnd = OnEnd;
	}

	/// <summary>
	/// Opens the confirm.
	/// </summary>
	/// <param name="body">Body.</param>
	/// <param name="ok">Ok.</param>
	/// <param name="cc">Cc.</param>
	/// <param name="OnEnd">On end.</param>
	public static void OpenConfirm (string body, string ok, string cc, System.Action<bool> OnEnd)
	{
		if(Instance == null) return;

		Instance.ConfirmBody.text = body;
		Instance.ConfirmOKBody.text = ok;
		Instance.ConfirmCCBody.text = cc;
		Instance.ThisOnEnd = OnEnd;
		Instance.ConfirmPanel.SetActive(true);
	}

	/// <summary>
	/// Closes the panels and passes the result on.
	/// </summary>
	/// <param name="result">Result.</param>
	public void ClickConfirmSelect(bool result)
	{
		Close();
		if (ThisOnEnd != null) ThisOnEnd(result);
	}

	/// <summary>
	/// Close this instance.
	/// </summary>
	public void Close()
	{
		ToastPanel.SetActive(false);
		ConfirmPanel.SetActive(false);
	}

}
