// "No more videos" notice (prefab popup/nomorevideopopup).
public class NomoreVideoPopup : mLayer
{
}
