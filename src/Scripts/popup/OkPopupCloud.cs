// The OK popup of the cloud-save screens (prefab popup/cloud/messagepopup).
public class OkPopupCloud : OkPopUpManager
{
}
