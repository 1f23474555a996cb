using UnityEngine;

public delegate void OnTapped();

public class SimpleButton3D : MonoBehaviour
{

	protected const float holdDelay = 2.0f;
	protected const float endDelay = 0.1333f;

	public int buttonID;
	
	public bool isEnable;
	public bool mouseOver;
	public bool mouseDown;
	public bool mouseTap;
	public bool mouseHold;

	public Color colorOver;
	public Color colorDown;
	public Color colorIdle;
	public Color colorDisable;

	public Camera inputCamera;
	
	public bool allowInputs;

	//0: IDLE, 1: DOWN
	protected int buttonState;
	protected float buttonDownTime;
	protected float buttonTapTime;

	protected float buttonEndTime;

	protected bool isMobile;
	protected bool hasMaterial;


	protected int touchID;

	private OnTapped onTapCallbacks;
	
	public void SetEnable(bool enable)
	{
		isEnable = enable;

		if (isEnable)
		{
			if (hasMaterial)
			{
				GetComponent<Renderer>().material.color = colorIdle;
			}
		}
		else
		{
			if (hasMaterial)
			{
				GetComponent<Renderer>().material.color = colorDisable;
			}
		}

		buttonState = 0;

		mouseDown = false;
		mouseOver = false;
		mouseTap = false;
		mouseHold = false;
		buttonDownTime = 0;
		buttonEndTime = endDelay;
	}

	public bool IsEnable()
	{
		return isEnable;
	}

	public void SetMaterial(string materialName)
	{
		if (isEnable)
		{
			if (GetComponent<Renderer>())
			{
				Material refMaterial = (Material) Resources.Load(materialName);

				Material[] tempMaterials = new Material[GetComponent<Renderer> ().materials.Length];

				for (int i = 0; i < GetComponent<Renderer> ().materials.Length; ++i)
				{
					tempMaterials [i] = refMaterial;
				}

				GetComponent<Renderer> ().materials = tempMaterials;
			}
		}
	}
	
	public int GetTouchID()
	{
		if (isMobile)
		{
			return touchID;
		}
		else
		{
			return -1;
		}
	}

	public void AddCallback(OnTapped callback)
	{
		if (callback != null)
		{
			onTapCallbacks += callback;
		}
	}

	public void RemoveCallback(OnTapped callback)
	{
		if (callback != null)
		{
			onTapCallbacks -= callback;
		}
	}
	
	private void _handleMobileInputs()
	{
		if (inputCamera)
		{
			foreach (Touch touch in Input.touches)
			{
				Ray inputRay = inputCamera.ScreenPointToRay(touch.position);
				
				RaycastHit[] hitInfos = Physics.RaycastAll(inputRay , 100);
				if (hitInfos.Length == 0)
				{
					if (touch.fingerId == touchID)
					{
						_inputExitMe(touch.fingerId);
						touchID = -1;
					}
				}
				else
				{
					for (int i = 0; i < hitInfos.Length; ++i)
					{
						if (hitInfos[i].collider.gameObject == gameObject)
						{
							if (touchID < 0)
							{
								//No button being touched currently
								if (touch.phase == TouchPhase.Began)
								{
									//Touch for the first time
									touchID = touch.fingerId;
									
									_inputDownMe(touch.fingerId);
									
									return;
								}
							}
							else 
							{
								//Touching this button already
								if (touchID >= 0 && touch.phase == TouchPhase.Ended && touch.fingerId == touchID)
								{
									//Release touch
									_inputUpMe(touch.fingerId);
									
									touchID = -1;
									
									return;
								}
							}
						}
					}
				}
			}
		}
	}

	// Use this for initialization
	void Start ()
	{
		//button id check
		if (buttonID == 0)
		{
			buttonID = GetInstanceID();
		}
		

		//variable check
		mouseDown = false;
		mouseOver = false;

		mouseHold = false;

		buttonState = 0;
		buttonTapTime = 0;
		buttonEndTime = endDelay;

		touchID = -1;

		if (GetComponent<Renderer>().materials.Length > 0)
		{
			hasMaterial = true;
		}
		
		//platform check
		switch (Application.platform)
		{
			case RuntimePlatform.Android:
			case RuntimePlatform.IPhonePlayer:
			case RuntimePlatform.WP8Player:
				isMobile = true;
				break;
			default:
				isMobile = false;
				break;
		}
		
		if (!isEnable)
		{
			if (hasMaterial)
			{
				GetComponent<Renderer>().material.color = colorDisable;
			}
		}
		else
		{
			if (hasMaterial)
			{
				GetComponent<Renderer>().material.color = colorIdle;
			}
		}
	}

	// Update is called once per frame
	void Update ()
	{
		if (isEnable)
		{
			if (!allowInputs)
			{
				return;
			}
			
			if (isMobile)
			{
				_handleMobileInputs();
			}
			
			if (mouseDown && mouseOver && buttonState == 1)
			{
				//is down and over
				buttonDownTime += Time.deltaTime;
				
				if (!mouseHold && buttonDownTime > holdDelay)
				{
					mouseHold = true;
				}
			}
			
			if (mouseTap)
			{
				buttonEndTime -= Time.deltaTime;
				if (buttonEndTime < 0)
				{
					buttonEndTime = endDelay;
					mouseTap = false;
				}
			}
		}
	}


	private void _inputOverMe(int touchID)
	{
		if (isEnable)
		{
			if (!mouseOver)
			{
				mouseOver = true;

				if (hasMaterial)
				{
					GetComponent<Renderer>().material.color = colorOver;
				}
			}
		}
	}
	
	private void _inputDownMe(int touchID)
	{
		if (isEnable)
		{
			if (!mouseDown)
			{
				mouseDown = true;

				if (buttonState == 0)
				{
					buttonState = 1;
					buttonDownTime = 0;
					
					if (hasMaterial)
					{
						GetComponent<Renderer>().material.color = colorDown;
					}
				}
			}
		}
	}
	
	private void _inputUpMe(int touchID)
	{
		if (isEnable)
		{
			if (buttonState == 1)
			{
				if (mouseHold)
				{
					if (mouseTap)
					{
						mouseTap = false;
					}
				}
				else
				{
					if (!mouseTap)
					{
						mouseTap = true;
						buttonEndTime = endDelay;

						if (onTapCallbacks !=null)
						{
							onTapCallbacks();
						}
					}
				}
			}
			
			buttonState = 0;
			
			mouseDown = false;
			mouseHold = false;
			
			if (hasMaterial)
			{
				if (isEnable)
				{
					if (mouseOver)
					{
						GetComponent<Renderer>().material.color = colorOver;
					}
					else
					{
						GetComponent<Renderer>().material.color = colorIdle;
					}
				}
				else
				{
					GetComponent<Renderer>().material.color = colorDisable;
				}
			}
		}
	}
	
	private void _inputExitMe(int touchID)
	{
		if (isEnable)
		{
			mouseTap = false;
			mouseOver = false;
			mouseDown = false;
			mouseHold = false;
			buttonState = 0;
			buttonEndTime = endDelay;
			
			if (hasMaterial)
			{
				GetComponent<Renderer>().material.color = colorIdle;
			}
		}
	}
	
	private void _inputDragMe(int touchID)
	{
		if (isEnable)
		{
		}
	}
	
	void OnMouseOver()
	{
		if (allowInputs)
		{
			_inputOverMe(0);
		}
	}
	
	void OnMouseDown()
	{
		if (allowInputs)
		{
			_inputDownMe(0);
		}
	}
	
	void OnMouseUp()
	{
		if (allowInputs)
		{
			_inputUpMe(0);
		}
	}
	
	void OnMouseExit()
	{
		if (allowInputs)
		{
			_inputExitMe(0);
		}
	}
	
	void OnMouseDrag()
	{
		if (allowInputs)
		{
			_inputDragMe(0);
		}
	}
}
