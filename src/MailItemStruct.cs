/*
 * Plain data for one mail: ids, type, sender, texts, creation time, status, attached rewards and
 * avatar type and data.
 */
using System.Collections.Generic;
using System.Security;
using UnityEngine;

public class MailItemStruct
{
	public int id;
	public int mailType;
	public int sender;
	public string title;
	public string body;
	public string mailContent;
	public int crateTime;
	public int status;
	public List<WZLZRewardItemData> lstReward;

    public AvatarType AvatarType;
    public string AvatarData;

}
