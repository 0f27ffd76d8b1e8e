/*
 * Store product kinds; ServicesManager registers no-ads items as NonConsume and every other item
 * as Consumable.
 */
namespace Root
{
    public enum IapType
    {
        Consumable,
        NonConsume,
        Subscription
    }
}
