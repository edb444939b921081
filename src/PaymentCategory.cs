/*
 * What a payment is for; its name is the analytics category.
 */
public enum PaymentCategory
{
    None,
    Wheel,
    Lives,
    Boosters,
    Promo,
}
