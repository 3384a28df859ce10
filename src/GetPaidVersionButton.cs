/*
 * Opens the premium-version page through Utils.OpenPremiumURL, passing the name of a
 * GoPremiumMedium value that tells where the request came from. Most handlers pass a fixed name.
 * GoPremiumConn appends GamePhase, and GoPremiumMainWindow chooses a value from the active scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GetPaidVersionButton : MonoBehaviour
{
	/// <summary>
	/// ToString gives the member name, for example "EMP_HIRE", so renaming a member changes the
	/// string that is passed.
	/// </summary>
	private enum GoPremiumMedium
	{
		MAIN_MENU,
		EMP_HIRE,
		SHOP_RENT,
		SAME_EMPLOYEE,
		PC_INFO,
		END_GAME,
		CONN,
		END_DAY_NO_ADS,
		END_DAY_WINDOW,
		SHOP_RENT_NO_ADS,
		AUCTION_NO_ADS,
		STORAGE_AUCTION
	}

	private string gamePhase;

	public void GoPremiumSameEmployee()
	{
		Utils.OpenPremiumURL(GoPremiumMedium.SAME_EMPLOYEE.ToString());
	}

	public void GoPremiumEmpHire()
	{
		Utils.OpenPremiumURL(GoPremiumMedium.EMP_HIRE.ToString());
	}

	public void GoPremiumEndGame()
	{
		Utils.OpenPremiumURL(GoPremiumMedium.END_GAME.ToString());
	}

	public void GoPremiumPcInfo()
	{
		Utils.OpenPremiumURL(GoPremiumMedium.PC_INFO.ToString());
	}

	public void GoPremiumMainMenu()
	{
		Utils.OpenPremiumURL(GoPremiumMedium.MAIN_MENU.ToString());
	}

    public void GoPremiumShopRent()
    {
        Utils.OpenPremiumURL(GoPremiumMedium.SHOP_RENT.ToString());
    }

    public void GoPremiumConn()
	{
        // A GamePhase of "X" produces "CONN_X". When gamePhase is null, string concatenation
        // treats it as empty and produces "CONN_".
        Utils.OpenPremiumURL(GoPremiumMedium.CONN.ToString() + "_" + gamePhase);
    }

	public void GoPremiumEndDayNoAds()
	{
		Utils.OpenPremiumURL(GoPremiumMedium.END_DAY_NO_ADS.ToString());
	}

	public void GoPremiumShopRentNoAds()
	{
		Utils.OpenPremiumURL(GoPremiumMedium.SHOP_RENT_NO_ADS.ToString());
	}

	public void GoPremiumAuctionNoAds()
	{
		Utils.OpenPremiumURL(GoPremiumMedium.AUCTION_NO_ADS.ToString());
	}

	public void GoPremiumStorageAuction()
	{
		Utils.OpenPremiumURL(GoPremiumMedium.STORAGE_AUCTION.ToString());
	}

	public void GoPremiumEndDayWindow()
	{
		Utils.OpenPremiumURL(GoPremiumMedium.END_DAY_WINDOW.ToString());
	}

	public void GoPremiumMainWindow()
	{
		// The main-menu scene reports MAIN_MENU, and any other scene reports END_DAY_WINDOW.
		if (SceneManager.GetActiveScene().name == LevelManager.SceneNames.AA_MainMenu.ToString())
		{
			GoPremiumMainMenu();
		}
		else
		{
			GoPremiumEndDayWindow();
		}
	}

    /// <summary>
    /// Read only by GoPremiumConn, so it has to be set before that handler runs.
    /// </summary>
    public string GamePhase
    {
        get
        {
            return gamePhase;
        }

        set
        {
            gamePhase = value;
        }
    }
}
