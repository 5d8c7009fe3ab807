/*
 * Holds a gift or gift request parsed from server JSON, and turns lists of gifts back into the
 * strings that requests send. The dictionary constructor reads short keys from one deserialized
 * map, and GetGiftFromJson runs it over each element of an array. The static helpers walk a list
 * in index order to build an id array, a Facebook id array or JSON text, and a null list gives an
 * empty result.
 */
using System.Collections.Generic;

public class Gift
{
  #region Public properties

  public string Id;
  public string Name;
  public string FacebookId;
  public string GiftType;
  public int GiftAmount;
  public string GiftPrompt;
  public bool IsRequested;
  public int SentTimeStamp;

  #endregion

  #region Constructors

  public Gift()
  {
  }

  /// <summary>
  /// A null map leaves every field at its default. The keys are checked in order, so a later key
  /// overwrites an earlier one: "snm" (read only when "sfid", "rfid" and "snm" are all present)
  /// wins over "gnm", which wins over "nm", and "fbid" wins over "sfid".
  /// </summary>
  public Gift(IDictionary<string, object> gift) : this()
  {
    if (gift != null) 
	{
	  if (gift.ContainsKey("_id")) 
	  {
		// "_id" must be a nested map whose "$oid" entry holds the id; anything else makes the cast
		// throw.
		Id  = (((IDictionary<string, object>)gift["_id"])["$oid"]).ToString();
	  }

	  if (gift.ContainsKey("nm"))  
	  {
		Name  = gift["nm"] as string;
	  }

	  if (gift.ContainsKey("gnm"))  
	  {
		Name  = gift["gnm"] as string;
	  }

	  if (gift.ContainsKey("sfid") && gift.ContainsKey("rfid") && gift.ContainsKey("snm"))  
	  {
		Name  = gift["snm"] as string;
		FacebookId = gift["sfid"] as string;
	  }

	  if (gift.ContainsKey("fbid"))  
	  {
		FacebookId = gift["fbid"] as string;
	  }

	  if (gift.ContainsKey("gt")) 
	  {
		GiftType  = gift["gt"] as string;
	  }

	  if (gift.ContainsKey("ga")) 
	  {
		// Convert.ToInt32 accepts any numeric type the deserializer produces; a fractional value
		// is rounded rather than truncated.
		GiftAmount  = System.Convert.ToInt32(gift["ga"]);
	  }

	  if (gift.ContainsKey("pr")) 
	  {
		GiftPrompt  = gift["pr"] as string;
	  }

	  if (gift.ContainsKey("ir")) 
	  {
		// This is a direct unboxing cast, so the value must be a JSON boolean.
		IsRequested  = (bool)gift["ir"];
	  }
	  
	  if (gift.ContainsKey("sts")) 
	  {
		SentTimeStamp  = System.Convert.ToInt32(gift["sts"]);
	  }
    }  
  }
  #endregion

  public string FacebookPicture
  {
    get
	{
       	// With a null FacebookId the id segment of the URL is empty.
       	return string.Format("https://graph.facebook.com/{0}/picture", FacebookId);
	}
  }

  public static List<Gift> GetGiftFromJson(List<object> giftArray)
  {
	List<Gift> gifts = new List<Gift>();
	if(giftArray != null)
	{
	  foreach (object gift in giftArray) 
	  {
		// Each element must be a map. A null element casts to null and yields a Gift with default
		// fields.
		gifts.Add(new Gift((IDictionary<string, object>)gift));
	  }
	}

	return gifts;
  }

	public static string[] GetIds(List<Gift> gifts)
	{
		// A null list gives an empty array, never null.
		string[] ids = new string[0];
		if(gifts != null)
		{
			ids = new string[gifts.Count];
			for (int i = 0; i < gifts.Count ; i++) 
			{
				ids[i] = gifts[i].Id;
			}
		}

		return ids;
	}

	public static string GetIdsJSON(List<Gift> gifts)
  	{
		// For ids "a" and "b" this gives ["a","b"]. An empty list gives [""], an array holding one
		// empty string.
		return string.Format("[\"{0}\"]", string.Join("\",\"", GetIds(gifts)));
	}

  	public static string[] GetFacebookIds(List<Gift> gifts)
  	{
  		string[] fbIds = new string[0];
  		if(gifts != null)
  		{
  		    fbIds = new string[gifts.Count];
  		    for (int i = 0; i < gifts.Count ; i++) 
  		    {
  			  	fbIds[i] = gifts[i].FacebookId;
  		    }
  		}

  		return fbIds;
  	}

  	public static string GetFacebookIdsJSON(List<Gift> gifts)
  	{
  		return string.Format("[\"{0}\"]", string.Join("\",\"", GetFacebookIds(gifts)));
  	}

  	public static string GetGiftSendJSON(List<Gift> gifts)
  	{
  		// A null list returns the empty string. An empty list returns "[  ]".
  		var gift = string.Empty;
  		if(gifts != null)
  		{
  		    var gifJSON = new string[gifts.Count];
  		    for (int i = 0; i < gifts.Count ; i++) 
  		    {
  			  	// Doubled braces are literal braces in string.Format, and the amount is written
  			  	// unquoted as a number. For example, id "7", type "Energy" and amount 1 give {
  			  	// "fbid":"7", "gt":"Energy", "ga":1 }.
  			  	gifJSON[i] = string.Format("{{ \"fbid\":\"{0}\", \"gt\":\"{1}\", \"ga\":{2} }}", gifts[i].FacebookId, gifts[i].GiftType, gifts[i].GiftAmount);
  		    }
  		    gift = string.Format("[ {0} ]", string.Join(",", gifJSON));

  		}

  		return gift;
  	}
}
