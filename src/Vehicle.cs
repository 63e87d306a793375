/*
 * A serializable record for one vehicle: its index, nickname, stats, price and purchase flag.
 * savename starts equal to the nickname, but UpdateNickname changes only the nickname, so savename
 * keeps the constructor name. Specs formats every field except savename as multi-line text.
 */
using UnityEngine;

[System.Serializable]
public class Vehicle {
	public int index = 0;
	public string nickname;
    public string savename;
    public int speed = 1;
	public int firepower = 1;
	public int bomb = 1;
	public int price;
	public bool purchased;
	
	public Vehicle(int idx, string nam, int spd, int fp, int bmb, int prc, bool pur) {
		index = idx;
		nickname = nam;
        savename = nam;
		speed = spd;
		firepower = fp;
		bomb = bmb;
		price = prc;
		purchased = pur;		
	}
	
	public void Unlock() {
		purchased = true;
	}
	
	public void UpdateNickname(string myNewNickname) {
		nickname = myNewNickname;
	}
	
	public string Specs() {
		return "ID" + index + " | \"" + nickname + "\"\nspeed:" + speed + "\nfirepower:" + firepower +
			"\nbomb: " + bomb + "\nprice: " + price + "\npurchased: "+ purchased;
	}

	
}
