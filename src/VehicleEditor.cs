/*
 * Shows the stored money and holds garage mode flags. At Start and on each UpdateMoney the label
 * shows the Money integer from PlayerPrefs, or 0 if it is unset. The disable methods only clear
 * flags.
 */
using UnityEngine;

public class VehicleEditor : MonoBehaviour
{
    public GetTruckParts truckPartsScript;
    public UILabel moneyText;

    public bool dealerMode;
    public bool editMode;
    public int dealerVehicle;

    void Start()
    {
        UpdateMoney();
    }

    public void UpdateMoney()
    {
        moneyText.text = PlayerPrefs.GetInt("Money").ToString();
    }

    public void DisableDealer()
    {
        dealerMode = false;
    }

    public void DisableDealerWithFade()
    {
        // The fade variant does no more than DisableDealer.
        DisableDealer();
    }

    public void DisableEditMode()
    {
        editMode = false;
    }
}
