/*
 * Raised by FlightControl when no active ship child is found.
 */
using System;

public class NoActiveShipException : Exception {}
