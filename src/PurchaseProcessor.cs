/*
 * Defines the callback signature that receives a Unity IAP Product and a success flag.
 */
using UnityEngine;
using UnityEngine.Purchasing;

public delegate void PurchaseHandler(Product product, bool result);
