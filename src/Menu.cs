/*
 * Drives a menu button that cycles through a list of orders. Each press advances State with
 * wraparound, binds the matching method to ExecuteOrder, refreshes the button's sprite, colour and
 * text, and runs the order. Orders act on the shared GameControl and MusicControl singletons or
 * open an external web page. InitializeButton must run before the first press so the renderer,
 * collider and delegate are set. TestInput, run as a coroutine, turns touches, mouse clicks or
 * ButtonToPress into presses, and the three player orders are left for subclasses to override.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class Menu : UI
{
	public enum Order { Player = 0, AiPlayer, NoPlayer, Start, OneMin, TwoMins, TreeMins, FiveMins, CamUp, CamDown, CamRight, CamLeft, SuddenDeathNone, SuddenDeathTagBall, KoOn, KoOff, Quit, GoTwitter, GoFacebook, GoEvneliaTwitter, GoBandCamp, ChangeSong }

	public delegate void MyOrder();
	public KeyCode ButtonToPress;
	public bool ActiveWhenPlaying ;
	public Text ButtonDescription;
	[HideInInspector]
	public bool Press;
	/// <summary>
	/// Index into Orders and the parallel OrderSprites, OrderColors and OrderDescriptions arrays.
	/// </summary>
	public int State;
	public Order[] Orders;
	public Sprite[] OrderSprites;
	public Color[] OrderColors;
	public string[] OrderDescriptions;
	protected Order CurrentOrder;

	protected SpriteRenderer ButtonRenderer;
	protected Collider2D ButtonCollider;

	public MyOrder ExecuteOrder;

	public bool ShowingButtonToPress = true;

	/// <summary>
	/// An empty Orders array destroys the button; otherwise the order at State is shown and bound
	/// without being run.
	/// </summary>
	protected void InitializeButton()
	{
		if (Orders.Length == 0)
		{

			Destroy(gameObject);

		}else{

			ButtonRenderer = gameObject.GetComponent<SpriteRenderer>();
			ButtonCollider = gameObject.GetComponent<Collider2D>();

			CurrentOrder = Orders[State];

			UpdateButton(State);

			GetOrderToExecute(CurrentOrder);

		}
	}

	
	protected void UpdateButton(int index)
	{ 
		ButtonRenderer.sprite = OrderSprites[index];
		// Text and colour change only when their array matches Orders in length.
		if (ButtonDescription != null && OrderDescriptions.Length == Orders.Length) ButtonDescription.text = OrderDescriptions[index];
		if (OrderColors.Length == Orders.Length) ButtonRenderer.color = OrderColors[index];
		if (OrderSprites.Length == Orders.Length) ButtonRenderer.sprite = OrderSprites[index];
	}
	
	public void ChangeState()
	{
		// Allowed outside play before a score, or during play for ActiveWhenPlaying buttons, but
		// never while Scored is set.
		if ((!GameControl.Control.Playing && !GameControl.Control.Scored) || (ActiveWhenPlaying && !GameControl.Control.Scored))
		{
			// Example: with 3 orders, State 2 wraps to 0.
			State = State + 1 == Orders.Length ? 0 : State + 1;
			CurrentOrder = Orders[State];

			GetOrderToExecute(CurrentOrder);

			UpdateButton(State);

			// Runs after binding, so the order just shown is the one executed.
			ExecuteOrder();
		}
	} 
	
	public void GetOrderToExecute(Order OrderBox)
	{
		switch(OrderBox)
		{
		// A value with no case keeps the previous delegate.
		default:
			break;
		case Order.Start:
			ExecuteOrder = OrderStartGame;
			break;
		case Order.AiPlayer:
			ExecuteOrder = OrderAIPlayer;
			break;
		case Order.NoPlayer:
			ExecuteOrder = OrderNoPlayer;
			break;
		case Order.Player:
			ExecuteOrder = OrderPlayer;
			break;
		case Order.OneMin:
			ExecuteOrder = OrderTime1m;
			break;
		case Order.TwoMins:
			ExecuteOrder = OrderTime2m;
			break;
		case Order.TreeMins:
			ExecuteOrder = OrderTime3m;
			break;
		case Order.FiveMins:
			ExecuteOrder = OrderTime5m;
			break;
		case Order.CamUp:
			ExecuteOrder = OrderCamUp;
			break;
		case Order.CamDown:
			ExecuteOrder = OrderCamDown;
			break;
		case Order.CamRight:
			ExecuteOrder = OrderCamRight;
			break;
		case Order.CamLeft:
			ExecuteOrder = OrderCamLeft;
			break;
		case Order.SuddenDeathNone:
			ExecuteOrder = OrderSuddenDeathNone;
			break;
		case Order.SuddenDeathTagBall:
			ExecuteOrder = OrderSuddenDeathTagBall;
			break;
		case Order.KoOn:
			ExecuteOrder = OrderKoOn;
			break;
		case Order.KoOff:
			ExecuteOrder = OrderKoOff;
			break;
		case Order.Quit:
			ExecuteOrder = OrderQuitGame;
			break;
		case Order.GoTwitter:
			ExecuteOrder = OrderTwitter;
			break;		
		case Order.GoFacebook:
			ExecuteOrder = OrderFacebook;
			break;
		case Order.GoEvneliaTwitter:
			ExecuteOrder = OrderEvneliaTwitter;
			break;
		case Order.GoBandCamp:
			ExecuteOrder = OrderBandCamp;
			break;
		case Order.ChangeSong :
			ExecuteOrder = OrderChangeSong;
			break;
		} 
	} 
	public virtual void OrderAIPlayer()
	{
		//Define in child
	}
	public virtual void OrderPlayer()
	{
		//Define in child
	}
	public virtual void OrderNoPlayer()
	{
		//Define in child
	}

	void OrderStartGame()
	{ 
		// With no players, State steps back one with wraparound so the next press lands on Start
		// again, and a notice from InfosToDisplay is queued.
		if (GameControl.Control.PlayersInfos.Count > 0)
		{
			GameControl.Control.LaunchGame();
		}
		else
		{
			State = (State - 1) == -1 ? Orders.Length - 1 : State - 1;
			UpdateButton(State);
			GameControl.Control.DisplaySc.AddSpriteToQueue(GameControl.Control.InfosToDisplay[10], 2);
		} 
	}
	void OrderQuitGame()
	{
		GameControl.Control.QuitGameFromButton() ;
	}

	void OrderTime1m()
	{
		GameControl.Control.Timer.ChronoTime = 60;	 
	}

	void OrderTime2m()
	{
		GameControl.Control.Timer.ChronoTime = 120;	 
	}

	void OrderTime3m()
	{
		GameControl.Control.Timer.ChronoTime = 180;
	}

	void OrderTime5m()
	{
		GameControl.Control.Timer.ChronoTime = 300;
	}

	void OrderCamUp()
	{
		// Moves by one full screen height, twice the orthographic size.
		GameControl.Control.Cam.Position += Vector3.up * Camera.main.orthographicSize * 2;

	}

	void OrderCamDown()
	{
		GameControl.Control.Cam.Position -= Vector3.up * Camera.main.orthographicSize * 2;

	}
	void OrderCamRight()
	{
		// Assumes a 16:9 screen width; size 5 gives 10 * 16 / 9 ≈ 17.8 units.
		GameControl.Control.Cam.Position += Vector3.right * Camera.main.orthographicSize * 2 * 16 / 9;

	}
	void OrderCamLeft()
	{
		GameControl.Control.Cam.Position -= Vector3.right * Camera.main.orthographicSize * 2 * 16 / 9;

	}

	void OrderSuddenDeathNone()
	{
		GameControl.Control.CurrentSuddenDeath = GameControl.SuddenDeathType.None;
	}

	void OrderSuddenDeathTagBall()
	{
		GameControl.Control.CurrentSuddenDeath = GameControl.SuddenDeathType.TagBall;
	}

	void OrderKoOn()
	{
		GameControl.Control.Ko = true;
	}

	void OrderKoOff()
	{
		GameControl.Control.Ko = false;
	}
	/// <summary>
	/// Each link order opens a fixed web page.
	/// </summary>
	void OrderTwitter()
	{
		Application.OpenURL("https://twitter.com/ExampleGameStudio");
	}
	void OrderFacebook()
	{

		Application.OpenURL("https://www.facebook.com/ExampleGameStudio/");
	}
	void OrderEvneliaTwitter()
	{
		Application.OpenURL("https://twitter.com/example_composer");
	}
	void OrderBandCamp()
	{

		Application.OpenURL("https://composer.example/album/tippin-ball");
	}
	void OrderChangeSong()
	{
		MusicControl.Control.ChangeMusic();
	}
	protected bool CheckPos(Vector2 pos)
	{
		Vector3 temppos = Camera.main.ScreenToWorldPoint(pos);
		
		// A ray with zero direction tests only the point itself; true only when the first collider
		// found is this button's.
		return (Physics2D.Raycast(temppos, Vector2.zero).collider == ButtonCollider ? true : false);

	}

	/// <summary>
	/// Polls input once per frame, forever.
	/// </summary>
	protected IEnumerator TestInput()
	{
		while (true)
		{
			if (Input.touchCount > 0)
			{
				for (int i = 0; i < Input.touchCount; i++)
				{

					if (CheckPos(Input.touches[i].position))
					{

						// Holding a touch on the button presses it and shrinks it.
						if (Input.touches[i].phase == TouchPhase.Began || Input.touches[i].phase == TouchPhase.Stationary || Input.touches[i].phase == TouchPhase.Moved)
						{
							Press = true;
							SizeDestination = 0.8f;

						}
						else if (Press && (Input.touches[i].phase == TouchPhase.Ended || Input.touches[i].phase == TouchPhase.Canceled))
						{

							// A release or cancel counts only if the touch pressed the button
							// first.
							ChangeState();
							SizeDestination = 1;
							Press = false;
						}
					}

				}

			}
			else if (Mathf.Abs(transform.position.y - Camera.main.transform.position.y) < Camera.main.orthographicSize && Mathf.Abs(transform.position.x - Camera.main.transform.position.x) < Camera.main.orthographicSize * Camera.main.aspect)
			{
				// Reached only with no touches and the button inside the camera view, half-height
				// orthographicSize and half-width that times aspect.
				if (((Input.GetMouseButton(0) && CheckPos(Input.mousePosition)) || Input.GetKey(ButtonToPress)))
				{
					SizeDestination = 0.8f;
					Press = true;

				}else{

					SizeDestination = 1;
					Press = false;
				}

				// Releasing the mouse over the button, or releasing the key, fires one change.
				if ((Input.GetMouseButtonUp(0) && CheckPos(Input.mousePosition)) || Input.GetKeyUp(ButtonToPress))
				{ 
					ChangeState();
				}	
			}
			
			yield return null;
		}
	}
}
