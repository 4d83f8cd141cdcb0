/*
 * Drains fuel by fuelConsumption per second and, while the tank is empty, passes damage to the
 * hull each step. A refill costs the missing amount scaled by fuelPrice divided by consumption.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerFuel : MonoBehaviour {

	[SerializeField]
	private Text fuelText;

	[Range(0f,100f)]
	public float fuel = 100f;
	public float fuelConsumption = 1f;

	public float fuelPrice;

	void Start () {
		
	}

	public float calculateFuelPrice(){
		float f = 100f - fuel;

		// With fuel 60, fuelPrice 2 and consumption 0.5, the price is 40 × 2 × 2 = 160.
		return Mathf.Round (f * (fuelPrice * (1f/fuelConsumption)));
	}

	void FixedUpdate(){
		if (fuel > 0f) {
			fuel = fuel - fuelConsumption * Time.deltaTime;
		} else {
			PlayerController.instance.hull.NoFuel ();
		}
		
		UpdateText ();
	}

	void UpdateText(){
		fuelText.text = "Fill ( " + calculateFuelPrice () + " $) (Enter/Return)";
	}

	public void FillTank(){
		float f = 100f - fuel;

		if (f > 1f) {
			float price = calculateFuelPrice ();

			float money = PlayerController.instance.inventory.cash;
			if (money < price) {
				// If cash is short, all of it is spent and the tank fills in proportion: 40 cash
				// against a price of 160 buys a quarter of 40, so 10 fuel.
				float percent = money / price;
				float fValue = f * percent;
				if (fValue > 0) {
					PlayerController.instance.inventory.BuyFuel (money);
					fuel += fValue;
				} else {
					PlayerController.instance.sound.PlaySound ("NoMoney");
				}
			} else {
				fuel += f;
				PlayerController.instance.inventory.BuyFuel (price);
			}

			UpdateText ();
		} else {
			PlayerController.instance.sound.PlaySound ("NoMoney");
		}
	}
}
