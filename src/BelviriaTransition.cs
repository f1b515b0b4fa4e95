// The custom transition of BelviriaRootController is the scene cover under a second name.
global using BelviriaTransition = BelviriaSceneCover;
