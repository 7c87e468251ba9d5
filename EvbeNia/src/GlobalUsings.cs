// Game files write LandevoResources.Item with only "using EvbeNia.ExternalIntegration;", which does
// not bring in the nested namespace.
global using LandevoResources = EvbeNia.ExternalIntegration.LandevoResources;
