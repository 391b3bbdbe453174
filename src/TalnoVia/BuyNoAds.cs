namespace TalnoVia
{
    // Item que remove os anúncios; na cena seu registerName é "noads", a chave lida pelo AdmobManager e pelo Purchaser
    public class BuyNoAds : BuyItem
    {
    }
}
