/*
 * Debug-build popup for switching the server connection type. The dropdown lists every
 * ServerConnectionType name, picking one shows its auth URL, and Apply stores the choice in the
 * network config and then logs out and back in so that the new connection takes effect.
 */
using System;
using EatMe.Config;
using EatMe.Scripts.Util;
using BranoVex.Auth;
using BranoVex.Config;
using BranoVex.Util;
using UnityEngine;
using UnityEngine.UI;
using Debug = BranoVex.Util.Debug;

public class DeviceConsole: PopupController<DeviceConsole> 
{
	public Dropdown dropDownList;
	public Text urlText;
	public Button ButtonApply;
	public Button ButtonCancel;
	ServerConnectionType connection;

	/// <summary>
	/// Wires the buttons and fills the dropdown. It has to run before Show, because with no options
	/// FindIndex returns -1 and OnSelectionChanged throws. Running it twice duplicates the options
	/// and listeners.
	/// </summary>
	private void Init() 
	{
		ButtonApply.onClick.AddListener(OnClickApply);
		ButtonCancel.onClick.AddListener(OnClickCancel);

		SetupServerData ();
	}

	public override void Show()
	{
		// In non-debug builds Show does nothing, so the popup never appears.
		if (Debug.isDebugBuild)
		{
			base.Show();
			connection = MonoSingleton<ConfigService>.Instance.Config.NetworkConfig.ConnectionType;
			dropDownList.captionText.text = connection.ToString();
			// The caption is set directly, and the index is looked up by name so that urlText and
			// connection match the current config; the dropdown's value is not changed.
			OnSelectionChanged(dropDownList.options.FindIndex(data => data.text.Equals(connection.ToString())));
		}
	}

	void SetupServerData()
	{
		Array.ForEach(Enum.GetNames(typeof (ServerConnectionType)), (type) =>
		{
			dropDownList.options.Add( new Dropdown.OptionData
			{
				text = type
			});
		});
		
		dropDownList.onValueChanged.AddListener( OnSelectionChanged );
	}

	void OnSelectionChanged(int selected)
	{
		// Depends on option text being exact enum names, as SetupServerData adds them.
		connection = (ServerConnectionType) Enum.Parse(typeof(ServerConnectionType), dropDownList.options[selected].text);
		urlText.text = MonoSingleton<ConfigService>.Instance.Config.NetworkConfig.GetAuthURL(connection);
	}
	
	void OnClickCancel()
	{
		Hide();
	}

	void OnClickApply()
	{
		MonoSingleton<ConfigService>.Instance.Config.NetworkConfig.ConnectionType = connection;
		
		Hide();
		
		// Logout runs before Login so that the next session uses the connection type stored just
		// above.
		MonoSingleton<LoginService>.Instance.Logout(true);
		MonoSingleton<LoginService>.Instance.Login();
	}
}
