/*
 * Serializable description of a reward. type selects what Get grants, intParam holds amounts, and
 * textParam holds the key suffix for position and skin unlocks. Get applies the reward through mt
 * currency calls or prefs flags. The static skin-pack helpers write the same PlayerPrefs keys as
 * the helpers in Billing_Manager, so pack contents stay the same whichever path grants them.
 */
using System;
using UnityEngine;

[Serializable]
public class ProductItem
{
    public enum TypeProduct
    {
        coins,
        gems,
        hints,
        position,
        vip,
        skin,
        funsPackSkins,
        premiumPackSkins,
        startPackSkins,
        flagsPackSkins,
        allPackSkins,
        xp,
        levelup
    }

    public string Name;
    public TypeProduct type;
    public int intParam;
    public string textParam;

    public ProductItem()
    {
            // textItem starts empty, so PrizeDialog's check against string.Empty shows nothing
            // rather than null text.
            textItem = string.Empty;
        
    }

    public void GetName()
    {
        // Example: type coins, intParam 500 and textParam "" give "coins_500". With textParam
        // "red" the name becomes "coins_500_red".
        Name = type + (intParam > 0 ? "_" + intParam : string.Empty) + (textParam != string.Empty ? "_" + textParam : string.Empty);
    }


    public string textItem;


        
    public void Get()
    {

        if (type == TypeProduct.coins)
        {
            mt.AddMoney(intParam);
        }


        if (type == 	TypeProduct.gems)
        {
             mt.AddGems(intParam);
        }

        if (type == 	TypeProduct.hints)
        {
            mt.AddHints(intParam);

        }


        if (type == TypeProduct.xp)
        {
            mt.AddExp(intParam);
        }

        if (type == TypeProduct.position)
        {
            // Position unlocks store a bool under isBuyPosition- plus textParam.
            Prefs.SetBool("isBuyPosition-"+textParam,true);
        }

        if (type == TypeProduct.vip)
        {
        }

        if (type == TypeProduct.skin)
        {
            // Uses the same "isBuy-" key format as the pack helpers below, so textParam names a
            // single skin such as d3D3.
            Prefs.SetInt("isBuy-" + textParam,1);
        }

        if (type == TypeProduct.funsPackSkins)
        {
            GetFunny();
        }

        if (type == TypeProduct.flagsPackSkins)
        {
            GetFlags();
        }

        if (type == TypeProduct.premiumPackSkins)
        {
            GetPremium();
        }

        if (type == TypeProduct.startPackSkins)
        {
            GetStartUp();
        }

        if (type == TypeProduct.allPackSkins)
        {
            GetAllPack();
        }
    }

    public static void GetStartUp()
    {
	   // Keeps the same key set as Billing_Manager.GetStartUp: isBuy-easy0 to isBuy-easy13.
	   for(int i=0;i<14;i++)
	   {
		   string name="easy"+i;
		PlayerPrefs.SetInt("isBuy-"+name,1);
	   }
    }

    public static void GetFunny()
    {
       PlayerPrefs.SetInt("isBuy-d3D1",1);

	   PlayerPrefs.SetInt("isBuy-d3D2",1);
	   PlayerPrefs.SetInt("isBuy-d3D3",1);
	   PlayerPrefs.SetInt("isBuy-d3D5",1);
	   PlayerPrefs.SetInt("isBuy-d3D6",1);
	   PlayerPrefs.SetInt("isBuy-d3D9",1);
	   PlayerPrefs.SetInt("isBuy-d3D10",1);
	   
	   
	    
	   
	   PlayerPrefs.SetInt("isBuy-premium3",1);
	   PlayerPrefs.SetInt("isBuy-premium5",1);
	   PlayerPrefs.SetInt("isBuy-premium6",1);
    }

    public static void GetPremium()
    {
       PlayerPrefs.SetInt("isBuy-d3D0",1);
	   PlayerPrefs.SetInt("isBuy-d3D4",1);
	
	   
	   
	   PlayerPrefs.SetInt("isBuy-d3D7",1);
	   PlayerPrefs.SetInt("isBuy-d3D8",1);
	   
	   
	   PlayerPrefs.SetInt("isBuy-d3D11",1);
	   PlayerPrefs.SetInt("isBuy-d3D12",1);
	   
	
	   
	   PlayerPrefs.SetInt("isBuy-premium4",1);
	   PlayerPrefs.SetInt("isBuy-premium7",1);
	   PlayerPrefs.SetInt("isBuy-premium8",1);
	   PlayerPrefs.SetInt("isBuy-premium9",1);
    }

	public static void GetFlags()
	{
		
	   // Writes isBuy-flags0 through isBuy-flags42.
	   for(int i=0;i<43;i++)
	   {
		   string name="flags"+i;
		PlayerPrefs.SetInt("isBuy-"+name,1);
	   }
	}

    public static void GetAllPack()
    {
       // Writes the union of the four pack helpers, the same keys as Billing_Manager.GetAllPack.
       GetStartUp();
       GetPremium();
       GetFunny();
       GetFlags();
    }
}
