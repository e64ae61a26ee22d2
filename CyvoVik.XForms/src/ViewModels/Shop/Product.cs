/*
 * Holds lists of offers and products for a shop screen, plus the plain models they contain. The
 * parameterless constructor leaves both lists empty. The flag-taking one fills products with two
 * fixed entries and, when the flag is true, adds randomly generated offers.
 */
using System.Collections.Generic;

namespace CyvoVik.XForms.ViewModels.Shop
{
    public class ShopViewModel : Base.BaseViewModel
    {
        public List<OfferModel> Offers { get; set; }
        public List<ProductModel> Products { get; set; }

        public ShopViewModel()
        {
            Offers = new List<OfferModel>();
            Products = new List<ProductModel>();
        }

        public ShopViewModel(bool BuildData)
        {
            Offers = new List<OfferModel>();
            Products = new List<ProductModel>();

            // These two products are added whatever the value of BuildData.
            ProductModel Product1 = new ProductModel();
            Product1.CompanyName = "Contoso Test Product";
            Product1.Price = 64.58f;
            Product1.ProductDescription = "Informe Completo de Prueba";
            Product1.ID = "1";


            ProductModel Product2 = new ProductModel();
            Product2.CompanyName = "Fabrikam Test Product";
            Product2.Price =  52.13f;
            Product2.ProductDescription = "Informe Completo de Test";
            Product2.ID = "2";

            Products.Add(Product1);
            Products.Add(Product2);

            // Default-seeded, so the generated offers differ between runs.
            System.Random rnd = new System.Random ();
            if (BuildData)
            {

                for(int i  = 0; i < 4; i++)
                {
                    // NextDouble is in [0, 1), so price falls in [1, 100) and adv in 1 to 5; a
                    // draw of 0.5 gives price 50.5 and adv 3.
                    float price = (float)(rnd.NextDouble() * 99 + 1);
                    int adv = (int)(rnd.NextDouble () * 5 + 1);
                    List<string> info = new List<string>();
                    for (int j  = 0; j < adv; j++)
                    {
                        // With adv 3 the entries end in 0, 1 and 2.
                        info.Add("Ventaja de prueba " + j.ToString());
                    }
                    // PricePerMonth divides by 30, so a price of 60 gives 2.
                    Offers.Add(new OfferModel { 
                        ID = "FakeID" + i.ToString(),
                        Title = "Test Offer " + i.ToString(),
                        Price = price,
                        PricePerMonth = price/30,
                        Info = info});
                }
            }
        }
    }

    public class OfferModel
    {
        public string ID { get; set; }
        public string Title { get; set; }
        public List<string> Info { get; set; }
        public float Price { get; set; }
        public float PricePerMonth { get; set; }
    }

    public class ProductModel
    {
        public string ID { get; set; }
        public string ProductDescription { get; set; }
        public string CompanyName { get; set; }
        public float Price { get; set; }
    }
}
