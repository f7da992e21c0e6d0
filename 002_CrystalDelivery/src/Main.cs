/*
 * Declares only the FML delegate, which takes one string and returns nothing.
 */
namespace CrystalDelivery
{
    using System.ServiceProcess;

    delegate void FML(string text); 
    
}
